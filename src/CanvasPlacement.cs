using System.Windows;
using System.Windows.Controls;

namespace RenneRen.Workbench;

/// <summary>
/// Places an element on its canvas and hands the same element back, so it can be added inline.
/// </summary>
internal static class CanvasPlacement
{
    public static T Put<T>(this T element, double x, double y) where T : UIElement
    {
        Canvas.SetLeft(element, x);
        Canvas.SetTop(element, y);
        return element;
    }
}
