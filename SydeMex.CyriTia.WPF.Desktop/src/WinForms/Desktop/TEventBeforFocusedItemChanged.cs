namespace SydeMex.WinForms.Desktop
{
    /// <summary>
    /// Обработчик события перед сменой Curren-node в Tree.
    /// </summary>
    internal delegate void TEventBeforFocusedItemChanged(object sender, TEventBeforFocusedItemChangedArgs e);

    
}
