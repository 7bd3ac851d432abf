/*
 * Builds a mixer classroom window in which a bar of section buttons rebuilds one shared scrolling
 * page. Each Show method starts with Begin, which stops speech, clears the page and stores the
 * narration text that the read button speaks. The RF and LO sliders, the readout text and the
 * scope canvas are created once and reused on every page. Before each reuse, Detach pulls them out
 * of their old container and they are re-added. Any slider change calls Draw, which recomputes the
 * difference and sum and redraws the scope even when it is not on screen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;

namespace RenneRen;

/// <summary>Focused mixer workspace and full mixer lesson.</summary>
public sealed class MixerClassroomWindow : Window
{
    /// <summary>
    /// Single content panel inside the scroll viewer; every Show method clears it through Begin and
    /// refills it.
    /// </summary>
    private readonly StackPanel page = new() { Margin = new Thickness(24) };
    /// <summary>
    /// RF test frequency in kHz, from 540 to 1700, starting at 1000.
    /// </summary>
    private readonly Slider rf = new() { Minimum = 540, Maximum = 1700, Value = 1000, TickFrequency = 5, Width = 300 };
    /// <summary>
    /// Each LO bound is the matching RF bound plus 455, so the starting values 1000 and 1455 are
    /// already aligned for the 455 kHz IF.
    /// </summary>
    private readonly Slider lo = new() { Minimum = 995, Maximum = 2155, Value = 1455, TickFrequency = 5, Width = 300 };
    /// <summary>
    /// Shared readout and scope, filled by Draw and moved between the input-test, output-test and
    /// lab pages.
    /// </summary>
    private readonly TextBlock readout = new() { FontSize = 17, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap };
    private readonly Canvas scope = new() { Width = 760, Height = 260, Background = new SolidColorBrush(Color.FromRgb(23, 57, 48)) };
    /// <summary>
    /// Text spoken by READ THIS PAGE; Begin replaces it whenever a page is shown, so it always
    /// matches the current page.
    /// </summary>
    private string narration = "";
    /// <summary>
    /// Section buttons are fields so the constructor can place them in the bar in a fixed order and
    /// wire each to its page.
    /// </summary>
    private readonly Button schematic = new() { Content = "SCHEMATIC", Margin = new Thickness(4), Padding = new Thickness(12, 8, 12, 8) };
    private readonly Button components = new() { Content = "PARTS LIST", Margin = new Thickness(4), Padding = new Thickness(12, 8, 12, 8) };
    private readonly Button testInput = new() { Content = "TEST I/P", Margin = new Thickness(4), Padding = new Thickness(12, 8, 12, 8) };
    private readonly Button testOutput = new() { Content = "TEST O/P", Margin = new Thickness(4), Padding = new Thickness(12, 8, 12, 8) };
    private readonly Button lab = new() { Content = "LIVE MIXER LAB", Margin = new Thickness(4), Padding = new Thickness(12, 8, 12, 8) };
    private readonly Button lesson = new() { Content = "FULL LESSON", Margin = new Thickness(4), Padding = new Thickness(12, 8, 12, 8) };

    public MixerClassroomWindow()
    {
        Title = "MELDANIX RadioLab • Mixer Classroom";
        Width = 1060;
        Height = 790;
        MinWidth = 810;
        MinHeight = 620;
        // CenterOwner only centers the window if the caller sets an Owner before showing it.
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
        AntiqueTheme.Apply(this);
        DockPanel root = new();
        Content = root;
        var sections = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(18, 12, 18, 0) };
        DockPanel.SetDock(sections, Dock.Top);
        root.Children.Add(sections);
        // The buttons appear left to right in array order.
        foreach (Button b in new[] { schematic, components, testInput, testOutput, lab, lesson }) sections.Children.Add(b);
        schematic.Click += (_, _) => ShowSchematic();
        components.Click += (_, _) => ShowComponents();
        testInput.Click += (_, _) => ShowInputTest();
        testOutput.Click += (_, _) => ShowOutputTest();
        lab.Click += (_, _) => ShowLab();
        lesson.Click += (_, _) => ShowLesson();
        var controls = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = System.Windows.HorizontalAlignment.Right, Margin = new Thickness(16) };
        var read = new Button { Content = "READ THIS PAGE", Padding = new Thickness(15, 8, 15, 8), Margin = new Thickness(4) };
        // Reads the narration field at click time, so it speaks whichever page is currently shown.
        read.Click += (_, _) => SpeechController.Speak(this, narration);
        var close = new Button { Content = "RETURN TO WORKBENCH", Padding = new Thickness(15, 8, 15, 8), Margin = new Thickness(4) };
        close.Click += (_, _) => Close();
        controls.Children.Add(read); controls.Children.Add(close);
        // The top bar and bottom controls are docked before the scroll viewer is added, so the
        // viewer, added last, fills the space left between them.
        DockPanel.SetDock(controls, Dock.Bottom);
        root.Children.Add(controls);
        root.Children.Add(new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Content = page });
        // Both sliders redraw on every value change, including the change made by the lab's set
        // button.
        rf.ValueChanged += (_, _) => Draw(); lo.ValueChanged += (_, _) => Draw();
        // Stops any narration still playing when the window closes.
        Closed += (_, _) => SpeechController.StopAll();
        // Shows the first page, which also sets the narration before READ THIS PAGE can be used.
        ShowSchematic();
    }

    /// <summary>
    /// Shared page header: stops the previous page's speech first, then empties the page and writes
    /// the title and body. The body doubles as the narration text.
    /// </summary>
    private void Begin(string title, string body)
    {
        // Clearing the page removes the shared controls from it. The scope can still stay inside
        // an old Viewbox, which is why the Show methods call Detach.
        SpeechController.StopAll(); page.Children.Clear(); narration = body;
        page.Children.Add(new TextBlock { Text = title, FontSize = 23, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 14) });
        page.Children.Add(new TextBlock { Text = body, FontSize = 17, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 18) });
    }
    /// <summary>
    /// Draws one schematic connection as a 3-pixel brown line between two canvas points.
    /// </summary>
    private static void Wire(Canvas c, double x1, double y1, double x2, double y2)
    {
        c.Children.Add(new Line { X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Stroke = Brushes.SaddleBrown, StrokeThickness = 3 });
    }
    /// <summary>
    /// Places bold brown text with its top-left corner at (x, y); size defaults to 16.
    /// </summary>
    private static void Label(Canvas c, string value, double x, double y, int size = 16)
    {
        var t = new TextBlock { Text = value, FontSize = size, FontWeight = FontWeights.Bold, Foreground = Brushes.SaddleBrown };
        Canvas.SetLeft(t, x); Canvas.SetTop(t, y); c.Children.Add(t);
    }
    private void ShowSchematic()
    {
        Begin("01  •  MIXER SCHEMATIC", "A superheterodyne mixer is a nonlinear or switching circuit with two inputs: the selected radio-frequency signal and a local oscillator. Mixing generates frequency components at the sum and difference of the two input frequencies. The following intermediate-frequency filter selects the desired four hundred fifty-five kilohertz difference component. A mixer is not simply an audio adder, and this diagram is a functional block schematic rather than a construction-ready transistor circuit.");
        var c = new Canvas { Width = 760, Height = 315, Background = Brushes.AntiqueWhite };
        // The fixed 760 by 315 drawing is scaled uniformly by the Viewbox, so the coordinates
        // below hold at any window width.
        page.Children.Add(new Viewbox { Child = c, Stretch = Stretch.Uniform, Height = 315 });
        Label(c, "SELECTED RF IN", 22, 48); Wire(c, 165, 62, 285, 62);
        Label(c, "LOCAL OSCILLATOR IN", 22, 225); Wire(c, 190, 235, 345, 235); Wire(c, 345, 235, 345, 185);
        // The mixer circle spans x 285 to 455, so the RF wire ends at its left edge and the output
        // wire starts at its right edge. It is added after the wires and paints over the LO wire's
        // end.
        c.Children.Add(new Ellipse { Width = 170, Height = 170, Fill = Brushes.Bisque, Stroke = Brushes.SaddleBrown, StrokeThickness = 4 });
        // Children[^1] is the ellipse just added, positioned through the attached Canvas
        // properties.
        Canvas.SetLeft(c.Children[^1], 285); Canvas.SetTop(c.Children[^1], 32);
        Label(c, "×", 354, 70, 64);
        Wire(c, 455, 115, 620, 115);
        Label(c, "SUM + DIFFERENCE", 485, 79, 14);
        Label(c, "MIXER", 340, 202);
        Label(c, "→ 455 kHz IF FILTER", 490, 143, 15);
        Label(c, "Example: 1000 kHz RF + 1455 kHz LO → 455 kHz difference; 2455 kHz sum", 22, 277, 15);
        page.Children.Add(new TextBlock { Text = "The mixer output contains multiple frequency components. The IF filter—not the mixer alone—selects the 455 kHz component.", FontSize = 16, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 14, 0, 0) });
    }
    private void ShowComponents()
    {
        Begin("02  •  MIXER PARTS LIST", "Reference bill of materials for the diode-ring mixer depicted on the workbench. These parts are a starting point for prototyping; the transformer core, turns, winding polarity and termination must be specified and validated before physical construction.");
        var grid = new Grid { Margin = new Thickness(8, 12, 8, 12) };
        // Three fixed columns for reference, quantity and description; only the description is
        // wide enough to need wrapping.
        foreach (double w in new double[] { 100, 100, 510 }) grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(w) });
        // The first tuple is the header row.
        var rows = new[] {
            ("REF", "QTY", "DESCRIPTION / SPECIFICATION"), ("D1–D4", "4", "BAT54 Schottky switching diodes; match and verify orientation"),
            ("T1", "1", "Broadband RF transformer, nominal 1:1 center-tapped winding; winding specification to be validated"),
            ("T2", "1", "Broadband RF transformer, nominal 1:1 center-tapped winding; winding specification to be validated"),
            ("RF / LO", "2", "Nominal 50 Ω source/termination interfaces; confirm actual source and load impedance"),
            ("IF OUT", "1", "Connection to the separate 455 kHz IF filter stage")
        };
        for (int r = 0; r < rows.Length; r++)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Copies the tuple into an array so the inner loop can index the column by number.
            string[] values = { rows[r].Item1, rows[r].Item2, rows[r].Item3 };
            for (int c = 0; c < 3; c++)
            {
                // The header row (r == 0) is bold; every other row is normal weight.
                var t = new TextBlock { Text = values[c], TextWrapping = TextWrapping.Wrap, FontSize = 15, FontWeight = r == 0 ? FontWeights.Bold : FontWeights.Normal, Margin = new Thickness(6, 9, 8, 9) };
                Grid.SetRow(t, r); Grid.SetColumn(t, c); grid.Children.Add(t);
            }
        }
        page.Children.Add(grid);
        page.Children.Add(new TextBlock { Text = "NOTE: The workbench diagram is a build-reference topology, not a verified production wiring diagram. Check transformer winding polarity, port isolation and mixer conversion loss before hardware use.", TextWrapping = TextWrapping.Wrap, FontWeight = FontWeights.Bold, Margin = new Thickness(8, 12, 8, 8) });
    }
    private void ShowInputTest()
    {
        Begin("03  •  MIXER TEST I/P", "Check both independent mixer inputs. RF IN receives the selected station from the RF amplifier. LO IN receives the local oscillator. For a 455 kHz intermediate frequency with high-side injection, the LO must be 455 kHz above RF. These are classroom test settings, not live workbench probe measurements.");
        // In WPF an element can have only one logical parent, and adding one that still has a
        // parent throws. Detach clears any leftover parent before the slider is added.
        page.Children.Add(new TextBlock { Text = "RF INPUT FREQUENCY (kHz)", FontSize = 15, FontWeight = FontWeights.Bold }); Detach(rf); page.Children.Add(rf);
        page.Children.Add(new TextBlock { Text = "LO INPUT FREQUENCY (kHz)", FontSize = 15, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 12, 0, 0) }); Detach(lo); page.Children.Add(lo);
        // Draw fills the readout at once instead of waiting for a slider move.
        Detach(readout); page.Children.Add(readout); Draw();
    }
    private void ShowOutputTest()
    {
        Begin("04  •  MIXER TEST O/P", "Observe the expected difference and sum products of the selected RF and LO classroom test frequencies. The following IF stage, not the mixer itself, selects the 455 kHz product. The plotted cycles are illustrative, not real-time RF measurements.");
        // A new Viewbox wraps the scope on each visit. The previous Viewbox is discarded by Begin
        // but still holds the scope as its child until Detach clears it.
        Detach(readout); page.Children.Add(readout); Detach(scope); page.Children.Add(new Viewbox { Child = scope, Height = 260, Stretch = Stretch.Uniform }); Draw();
    }
    private void ShowLab()
    {
        Begin("03  •  LIVE MIXER FREQUENCY LAB", "Adjust the received radio-frequency station and the local oscillator. Observe the sum and difference products. For high-side injection, set the oscillator four hundred fifty-five kilohertz above the received station. The following IF filter is centered at four hundred fifty-five kilohertz. The displayed waveforms are illustrative: the actual radio-frequency cycles are much faster than a computer screen can display.");
        page.Children.Add(new TextBlock { Text = "RECEIVED RF STATION (kHz)", FontSize = 15, FontWeight = FontWeights.Bold }); Detach(rf);
        page.Children.Add(rf);
        page.Children.Add(new TextBlock { Text = "LOCAL OSCILLATOR (kHz)", FontSize = 15, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 10, 0, 0) });
        Detach(lo);
        page.Children.Add(lo);
        Detach(readout);
        page.Children.Add(readout);
        Detach(scope);
        page.Children.Add(new Viewbox { Child = scope, Height = 260, Stretch = Stretch.Uniform });
        var setButton = new Button { Content = "SET HIGH-SIDE LO FOR 455 kHz IF", Margin = new Thickness(0, 12, 0, 4), Padding = new Thickness(12, 7, 12, 7), HorizontalAlignment = System.Windows.HorizontalAlignment.Left };
        // Sets LO to RF + 455 (RF 1200 gives LO 1655), capped at the LO maximum. Since 1700 + 455
        // equals that maximum, the cap is never reached within the RF range. The assignment fires
        // ValueChanged, which redraws.
        setButton.Click += (_, _) => lo.Value = Math.Min(lo.Maximum, rf.Value + 455);
        page.Children.Add(setButton);
        Draw();
    }
    /// <summary>
    /// Handles three kinds of parent: a Panel, a Viewbox and a ContentControl. For the last two it
    /// clears the slot only when it still holds this element. Parents of any other type, or no
    /// parent, leave the element untouched.
    /// </summary>
    private static void Detach(UIElement element)
    {
        DependencyObject parent = LogicalTreeHelper.GetParent(element);
        if (parent is Panel panel) panel.Children.Remove(element);
        else if (parent is Viewbox view && ReferenceEquals(view.Child, element)) view.Child = null;
        else if (parent is ContentControl content && ReferenceEquals(content.Content, element)) content.Content = null;
    }
    private void Draw()
    {
        if (readout == null || scope == null) return;
        // The difference is an absolute value, so LO below RF also gives a positive product. For
        // example, RF 1000 and LO 1455 give a difference of 455 and a sum of 2455.
        double r = rf.Value, l = lo.Value, diff = Math.Abs(l - r), sum = l + r;
        // Aligned means the difference is strictly within 5 kHz of 455: 459 passes and 460 fails.
        // The sliders do not snap to ticks, so values are continuous and {0} only rounds the
        // display.
        readout.Text = $"RF: {r:0} kHz    LO: {l:0} kHz    Difference: {diff:0} kHz    Sum: {sum:0} kHz\n" + (Math.Abs(diff - 455) < 5 ? "455 kHz IF TARGET: ALIGNED" : "455 kHz IF TARGET: NOT ALIGNED — adjust the LO");
        scope.Children.Clear();
        // Each tuple holds a trace label, its frequency in kHz, its baseline y and its colour. The
        // sum is shown in the readout but is not plotted.
        foreach (var t in new[] { ("RF INPUT", r, 35.0, Brushes.LightGreen), ("LO INPUT", l, 108.0, Brushes.Gold), ("DIFFERENCE PRODUCT", diff, 183.0, Brushes.LightSkyBlue) })
        {
            var label = new TextBlock { Text = t.Item1, Foreground = Brushes.White, FontSize = 13 };
            // The label sits 29 pixels above its trace's baseline, clear of the 18-pixel wave
            // amplitude.
            Canvas.SetLeft(label, 8); Canvas.SetTop(label, t.Item3 - 29); scope.Children.Add(label);
            scope.Children.Add(new Line { X1 = 4, Y1 = t.Item3, X2 = 750, Y2 = t.Item3, Stroke = Brushes.DarkSeaGreen, StrokeThickness = 1 });
            var pl = new Polyline { Stroke = t.Item4, StrokeThickness = 2.4 };
            // More cycles are drawn for higher frequencies, but not to scale. 1000 kHz gives 7
            // cycles, 455 kHz about 4.8, and anything at or above 2250 kHz is capped at 12.
            double cycles = 3 + Math.Min(9, t.Item2 / 250.0);
            // 251 points run from x 8 to 745.5. Subtracting the sine makes positive half-cycles
            // rise on screen, because canvas y grows downward.
            for (int i = 0; i <= 250; i++) { double x = 8 + i * 2.95; pl.Points.Add(new Point(x, t.Item3 - 18 * Math.Sin(i / 250.0 * cycles * 2 * Math.PI))); }
            scope.Children.Add(pl);
        }
        var note = new TextBlock { Text = "Frequency illustration (not real-time RF scale)", Foreground = Brushes.WhiteSmoke, FontSize = 12 };
        // The note sits below the lowest trace, whose baseline is at y 183.
        Canvas.SetLeft(note, 10); Canvas.SetTop(note, 235); scope.Children.Add(note);
    }
    private void ShowLesson()
    {
        // Text-only page: the long body is both displayed and narrated, and the bullets below are
        // displayed only.
        Begin("04  •  COMPLETE MIXER LESSON", "The mixer is the frequency-conversion stage of a superheterodyne AM receiver. The antenna receives many stations, the RF tuner selects one, and the RF amplifier increases its strength. The mixer accepts this selected RF signal and a separate local oscillator signal. Because the mixer behaves nonlinearly or switches the RF signal, its output contains frequency components including the sum and difference of the input frequencies. For example, a one thousand kilohertz AM station mixed with a one thousand four hundred fifty-five kilohertz local oscillator produces a difference component at four hundred fifty-five kilohertz and a sum component at two thousand four hundred fifty-five kilohertz. The mixer itself does not isolate the four hundred fifty-five kilohertz component: the following IF tuned circuits or filters do that job. In a typical high-side injection receiver, the oscillator tracks four hundred fifty-five kilohertz above the tuned station. Changing the tuned station requires changing the oscillator by the same amount to maintain the intermediate frequency. Mixer gain or conversion loss, noise, image responses, unwanted mixing products, local oscillator leakage and overload all matter in a practical design. A local oscillator is not an antenna signal and should be connected to the mixer's dedicated LO input. This is a conceptual lesson and not a tested hardware design.");
        string[] bullets = { "RF INPUT: One selected AM carrier and its modulation sidebands enter from the RF Amplifier.", "LO INPUT: A stable oscillator drives the mixer; for high-side injection, LO = station + 455 kHz.", "MIXER OUTPUT: Contains sum and difference products and may contain additional unwanted components.", "NEXT STAGE: A 455 kHz IF filter selects and amplifies the desired intermediate-frequency signal.", "EXAMPLE: RF 1000 kHz + LO 1455 kHz → difference 455 kHz; sum 2455 kHz." };
        // Each bullet is a wrapped TextBlock with a bullet glyph prefixed to its text.
        foreach (string b in bullets) page.Children.Add(new TextBlock { Text = "•  " + b, FontSize = 17, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 6, 0, 8) });
    }
}
