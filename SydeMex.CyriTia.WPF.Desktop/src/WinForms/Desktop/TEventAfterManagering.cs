namespace SydeMex.WinForms.Desktop
{
    /// <summary>
    /// Обаботчик события, после того, как контрол выполнил какое-либо действие (драг, клик мышью по стрелочке для расширения или сколлапсирования дочерних иерархических уровней)
    /// </summary>
    internal delegate void TEventAfterManagering(object sender, TEventAfterManageringArgs e);
}
