namespace SydeMex.WinForms.Desktop
{
    /// <summary>
    /// обработчик события, вызываемого каждый раз при нажатии мышкой на RadarListItem
    /// </summary>
    internal delegate void TEventMouseItemDown(object sender, TEventMouseItemDownArgs arg);
}
