namespace SydeMex.WinForms.Desktop
{
    /// <summary>
    /// Обработчик события, вызываемого после того, как глобальное состояние куба изменилось. Изменения происходят при выполнении действий в списках связанных элементов.
    /// </summary>
    internal delegate void TEventBIChanged(object sender, TEventBIChangedArgs e);
}
