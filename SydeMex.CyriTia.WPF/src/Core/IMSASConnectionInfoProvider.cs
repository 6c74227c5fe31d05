namespace SydeMex.CyriTia.WPF
{
    /// <summary>A server cube that asks for its connection: true when the user confirmed new settings.</summary>
    public interface IMSASConnectionInfoProvider
    {
        bool ShowConnectionDialog();
    }
}
