namespace Ralveto.Controls.Charting.Events
{
    /// <summary>
    /// Indicates that an event should be handled when a mouse button is pressed occurs within a Chart graphical area.
    /// </summary>
    /// <param name="source">The Chart that is the source of the event.</param>
    /// <param name="e">A MouseDownCoordinatesEventArgs that contains the event data.</param>
    public delegate void MouseDownCoordinatesEventHandler(object source, MouseDownCoordinatesEventArgs e);
}
