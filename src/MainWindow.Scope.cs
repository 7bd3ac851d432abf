/*
 * Opens the workbench scope as a single modeless window and connects it to the main window through
 * two delegates. Scope_Click builds a ProbeScope holder and creates its traces, sliders and help
 * buttons, with handlers on that holder. It then publishes the window and the holder's Probe and
 * Refresh methods in probeScopeWindow, probeScopeUpdate and probeScopeRefresh. UpdateScopeProbe
 * and RefreshScopeSignal call through those delegates, and a 500 ms timer refreshes the scope
 * while it is open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace RenneRen;

/// <summary>
/// The workbench SCOPE: one window at a time, fed by the stage jacks and redrawn by its own timer
/// until it closes.
/// </summary>
public partial class MainWindow
{
    void Scope_Click(object sender, RoutedEventArgs e)
    {
        // A second click brings the existing scope forward instead of opening another one.
        if (probeScopeWindow != null) { probeScopeWindow.Activate(); return; }
        // current is set before any slider handler is attached, because they read its length.
        var scope = new ProbeScope { mainWindow = this, current = "" };
        scope.root = new StackPanel { Margin = new Thickness(14), Background = Brushes.Transparent };
        scope.root.MouseLeftButtonDown += scope.Root_MouseLeftButtonDown;
        scope.heading = new TextBlock { Text = "WORKBENCH SCOPE — IN / OUT", Foreground = Brushes.LightGreen, FontSize = 15, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 8) };
        scope.root.Children.Add(scope.heading);
        scope.trace = new Polyline { Stroke = Brushes.Gold, StrokeThickness = 1.5, Points = new PointCollection() };
        scope.outTrace = new Polyline { Stroke = Brushes.Cyan, StrokeThickness = 1.5, Points = new PointCollection() };
        // A 420×260 screen with a centre line at y 130. Clipping keeps the traces inside it, and
        // both traces are added after the line, so they draw over it.
        scope.root.Children.Add(new Canvas { Width = 420, Height = 260, ClipToBounds = true, Background = new SolidColorBrush(Color.FromRgb(19, 54, 43)),
            Children = { new Line { X1 = 0, Y1 = 130, X2 = 420, Y2 = 130, Stroke = Brushes.DarkSeaGreen, StrokeThickness = 1 }, scope.trace, scope.outTrace } });
        scope.label = new TextBlock { Text = "Hover a stage jack on the workbench to probe it.\nCH1 (gold) shows the stage input, CH2 (cyan) its output.",
            Foreground = Brushes.WhiteSmoke, FontFamily = new FontFamily("Consolas"), FontSize = 12, Margin = new Thickness(0, 8, 0, 8) };
        scope.root.Children.Add(scope.label);
        scope.cycles = new Slider { Minimum = 1, Maximum = 20, Value = 5, Width = 420 };
        scope.cycles.ValueChanged += scope.Cycles_ValueChanged;
        scope.modulation = new Slider { Minimum = 0, Maximum = 100, Value = 30, Width = 420 };
        scope.modulation.ValueChanged += scope.Modulation_ValueChanged;
        scope.root.Children.Add(new TextBlock { Text = "TIMEBASE (cycles on screen)", Foreground = Brushes.WhiteSmoke });
        scope.root.Children.Add(scope.cycles);
        scope.root.Children.Add(new TextBlock { Text = "AM DEPTH (%)", Foreground = Brushes.WhiteSmoke });
        scope.root.Children.Add(scope.modulation);
        var on = new Button { Content = "HOVER HELP ON", Padding = new Thickness(10, 4, 10, 4), Margin = new Thickness(0, 8, 8, 0) };
        on.Click += scope.HoverHelpOn_Click;
        var off = new Button { Content = "HOVER HELP OFF", Padding = new Thickness(10, 4, 10, 4), Margin = new Thickness(0, 8, 0, 0) };
        off.Click += scope.HoverHelpOff_Click;
        scope.root.Children.Add(new StackPanel { Orientation = Orientation.Horizontal, Children = { on, off } });
        // A DispatcherTimer ticks on the UI thread, so its handler can update the traces directly.
        scope.refreshTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
        scope.refreshTimer.Tick += scope.RefreshTimer_Tick;
        scope.window = new Window { Title = "MELDANIX RadioLab — WORKBENCH SCOPE", Owner = this, SizeToContent = SizeToContent.WidthAndHeight,
            ResizeMode = ResizeMode.NoResize, ShowInTaskbar = false, Background = new SolidColorBrush(Color.FromRgb(0x0D, 0x23, 0x27)), Content = scope.root };
        // Both Closed handlers belong to the holder, so closing the window runs them against this
        // scope's own state.
        scope.window.Closed += scope.ClearScopeReferences;
        scope.window.Closed += scope.StopRefreshTimer;
        // From here on, UpdateScopeProbe and RefreshScopeSignal reach this scope.
        probeScopeWindow = scope.window; probeScopeUpdate = scope.Probe; probeScopeRefresh = scope.Refresh;
        // Show is used rather than ShowDialog, so the main window stays usable and its jacks can
        // be hovered while the scope is open.
        scope.window.Show();
        scope.refreshTimer.Start();
    }

    /// <summary>
    /// Both do nothing while the scope is closed.
    /// </summary>
    void UpdateScopeProbe(string stage) => probeScopeUpdate?.Invoke(stage);
    void RefreshScopeSignal() => probeScopeRefresh?.Invoke();
}
