namespace SydeMex.WinForms.Desktop
{
    /// <summary>
    /// обработчик события, предназначеного для разрисовки. Это событие отстреливет на каждом элементе. Параметры: координаты порисовать+TObject, содержащийся в Nod
    /// </summary>
    internal delegate void TEventDrawRadarListItem(object sender, TEventDrawRadarListItemArgs arg);
}
