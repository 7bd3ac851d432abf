using System.Windows;
using System.Windows.Media;

namespace RenneRen;

/// <summary>
/// The classrooms' paper-and-ink look, from the brand values. A window that has already set its
/// own background keeps it.
/// </summary>
internal static class AntiqueTheme
{
    public static void Apply(Window window)
    {
        if (window.ReadLocalValue(Window.BackgroundProperty) == DependencyProperty.UnsetValue) window.Background = RadioLabBrand.Paper;
        window.Foreground = RadioLabBrand.Ink;
        window.FontFamily = new FontFamily("Segoe UI");
    }
}
