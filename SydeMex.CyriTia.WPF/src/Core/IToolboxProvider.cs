using System;

namespace SydeMex.CyriTia.WPF
{
    /// <summary>A toolbox with a connect button: enabled with what the button does, or disabled.</summary>
    public interface IToolboxProvider
    {
        void EnableConnection(Action Connect);
        void DisableConnection();
    }
}
