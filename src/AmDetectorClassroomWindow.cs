/*
 * Teaches AM envelope detection in a WPF window with four pages, chosen from a row of top buttons:
 * a drawn schematic, component photos, a live plot driven by sliders, and a text lesson. Every
 * page starts through Begin, which stops speech, clears the shared scrolling page panel, drops the
 * scope canvas and stores the page text that the read button speaks. The three sliders are created
 * once and moved onto the lab page each time it opens, so their values carry over between visits.
 * Every slider change calls Draw, which redraws only while the lab page's scope and readings are
 * shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RenneRen;

public sealed class AmDetectorClassroomWindow : Window
{
    /// <summary>
    /// The one content panel that every page rebuilds from scratch.
    /// </summary>
    private readonly StackPanel page = new() { Margin = new Thickness(24) };
    /// <summary>
    /// These sliders live for the whole window, so a setting made on the lab page is still there
    /// when the lab is reopened.
    /// </summary>
    private readonly Slider modulation = new() { Minimum = 0, Maximum = 100, Value = 65, Width = 390, TickFrequency = 5 };
    private readonly Slider audioFrequency = new() { Minimum = 100, Maximum = 3000, Value = 700, Width = 390, TickFrequency = 100 };
    private readonly Slider smoothing = new() { Minimum = 0, Maximum = 100, Value = 55, Width = 390, TickFrequency = 5 };
    private readonly TextBlock readings = new() { FontSize = 16, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap };
    /// <summary>
    /// Not null only while the lab page is built; Begin sets it back to null and ShowLab creates a
    /// new canvas.
    /// </summary>
    private Canvas? scope;
    /// <summary>
    /// Text spoken by the read button, replaced by each page's body in Begin.
    /// </summary>
    private string narration = "";

    public AmDetectorClassroomWindow()
    {
        Title = "MELDANIX RadioLab • AM Detector Classroom";
        Width = 1060; Height = 790; MinWidth = 810; MinHeight = 620;
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
        AntiqueTheme.Apply(this);
        var root = new DockPanel();
        Content = root;
        var nav = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(18, 12, 18, 0) };
        DockPanel.SetDock(nav, Dock.Top);
        root.Children.Add(nav);
        // Each button runs the page method paired with its caption; every page method starts by
        // calling Begin.
        foreach (var item in new (string, Action)[] { ("SCHEMATIC", ShowSchematic), ("REAL COMPONENTS", ShowComponents), ("LIVE DETECTOR LAB", ShowLab), ("FULL LESSON", ShowLesson) })
        {
            var button = new Button { Content = item.Item1, Margin = new Thickness(4), Padding = new Thickness(12, 8, 12, 8) };
            var action = item.Item2;
            button.Click += (_, _) => action();
            nav.Children.Add(button);
        }
        var controls = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = System.Windows.HorizontalAlignment.Right, Margin = new Thickness(16) };
        var read = new Button { Content = "READ THIS PAGE", Padding = new Thickness(15, 8, 15, 8), Margin = new Thickness(4) };
        read.Click += (_, _) => SpeechController.Speak(this, narration);
        var close = new Button { Content = "RETURN TO WORKBENCH", Padding = new Thickness(15, 8, 15, 8), Margin = new Thickness(4) };
        close.Click += (_, _) => Close();
        controls.Children.Add(read); controls.Children.Add(close);
        DockPanel.SetDock(controls, Dock.Bottom);
        root.Children.Add(controls);
        // Added last, so the DockPanel gives the scroll viewer all space left between the top and
        // bottom bars.
        root.Children.Add(new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Content = page });
        modulation.ValueChanged += (_, _) => Draw();
        audioFrequency.ValueChanged += (_, _) => Draw();
        smoothing.ValueChanged += (_, _) => Draw();
        Closed += (_, _) => SpeechController.StopAll();
        // The window opens on the schematic page.
        ShowSchematic();
    }
    private void Begin(string title, string body)
    {
        // Speech stops first so the old page is not read over the new one; clearing scope makes
        // slider events on non-lab pages return early in Draw.
        SpeechController.StopAll(); page.Children.Clear(); scope = null; narration = body;
        page.Children.Add(new TextBlock { Text = title, FontSize = 23, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 14) });
        page.Children.Add(new TextBlock { Text = body, FontSize = 17, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 18) });
    }
    /// <summary>
    /// Draws one straight 3-pixel brown line in the canvas's own coordinates.
    /// </summary>
    private static void Wire(Canvas c, double x1, double y1, double x2, double y2) => c.Children.Add(new Line { X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Stroke = Brushes.SaddleBrown, StrokeThickness = 3 });
    private static void Label(Canvas c, string value, double x, double y, int size = 16)
    {
        var text = new TextBlock { Text = value, FontSize = size, FontWeight = FontWeights.Bold, Foreground = Brushes.SaddleBrown };
        Canvas.SetLeft(text, x); Canvas.SetTop(text, y);
        c.Children.Add(text);
    }
    private void ShowSchematic()
    {
        Begin("01  •  AM ENVELOPE DETECTOR SCHEMATIC", "The 455 kilohertz IF amplifier delivers an amplitude-modulated carrier. A diode conducts mainly on one polarity, rectifying the carrier. A resistor and capacitor form an envelope-following low-pass network. The audio output follows the slow amplitude changes rather than the fast 455 kilohertz carrier. The capacitor time constant must reject carrier ripple without erasing the audio variations. This is a conceptual schematic, not a construction-ready circuit.");
        // The schematic is drawn on a fixed 780 by 300 canvas, and the Viewbox scales it uniformly
        // to fit.
        var c = new Canvas { Width = 780, Height = 300, Background = Brushes.AntiqueWhite }; page.Children.Add(new Viewbox { Child = c, Height = 300, Stretch = Stretch.Uniform });
        Label(c, "455 kHz AM IF IN", 12, 75, 15); Wire(c, 15, 143, 150, 143);
        // A triangle pointing right; the vertical wire at x 217 drawn next forms the diode's bar.
        var diode = new Polygon { Points = [new Point(165, 120), new Point(165, 166), new Point(211, 143)], Fill = Brushes.Bisque, Stroke = Brushes.SaddleBrown, StrokeThickness = 3 };
        c.Children.Add(diode); Wire(c, 217, 118, 217, 168); Wire(c, 217, 143, 380, 143); Label(c, "DIODE", 160, 82);
        Wire(c, 380, 143, 625, 143);
        // Capacitor leg: a wire down from the signal line at y 143, plates at y 187 and 202, then
        // a wire down to the ground rail at y 250.
        Wire(c, 395, 143, 395, 187); Wire(c, 375, 187, 415, 187); Wire(c, 375, 202, 415, 202); Wire(c, 395, 202, 395, 250);
        // The resistor is placed by Margin, not Canvas.SetLeft; a left margin of 489 centres the
        // 22-wide box on the wire at x 500.
        Wire(c, 500, 143, 500, 174); c.Children.Add(new Rectangle { Width = 22, Height = 60, Fill = Brushes.Bisque, Stroke = Brushes.SaddleBrown, StrokeThickness = 3, Margin = new Thickness(489, 174, 0, 0) });
        // The rail from x 350 to 555 joins the capacitor and resistor legs at ground.
        Wire(c, 500, 234, 500, 250); Wire(c, 350, 250, 555, 250); Label(c, "C", 355, 193); Label(c, "R", 525, 193); Label(c, "GROUND", 421, 258, 13);
        Label(c, "AUDIO OUT", 635, 111); Wire(c, 625, 143, 750, 143);
        Label(c, "RECTIFY", 165, 42, 14); Label(c, "FOLLOW THE ENVELOPE", 360, 42, 14);
    }
    private void ShowComponents()
    {
        Begin("02  •  REAL AM DETECTOR COMPONENTS", "A simple envelope detector uses a signal diode, a resistor, and a capacitor. The diode rectifies the incoming AM waveform; the resistor and capacitor smooth the high-frequency pulses. The resulting audio voltage is sent to the audio amplifier. The photographs below show representative parts; component values must be selected for the actual circuit.");
        var grid = new System.Windows.Controls.Primitives.UniformGrid { Columns = 2, Margin = new Thickness(6, 10, 6, 10) }; page.Children.Add(grid);
        // File names are looked up as resources under Assets/Components through pack URIs.
        foreach (var item in new[] { ("diode.png", "DETECTOR DIODE — rectifies the IF signal"), ("RESISTOR.png", "RESISTOR — discharges the capacitor"), ("FIX_CAP.png", "CAPACITOR — smooths the envelope"), ("rf_fixed_capacitors_photo.jpg", "REAL CAPACITORS — possible detector components") })
        {
            var panel = new StackPanel { Margin = new Thickness(12) };
            // If building the image throws, a text note takes the image's place, so the caption
            // still appears.
            try { panel.Children.Add(new Image { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri($"pack://application:,,,/Assets/Components/{item.Item1}")), Height = 135, Stretch = Stretch.Uniform }); } catch { panel.Children.Add(new TextBlock { Text = "Representative component image unavailable", TextAlignment = TextAlignment.Center }); }
            panel.Children.Add(new TextBlock { Text = item.Item2, FontSize = 14, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap, TextAlignment = TextAlignment.Center }); grid.Children.Add(panel);
        }
    }
    private void AddSlider(string name, Slider slider)
    {
        page.Children.Add(new TextBlock { Text = name, FontWeight = FontWeights.Bold, FontSize = 16, Margin = new Thickness(0, 10, 0, 2) });
        // A WPF element can have only one parent panel, so the slider is detached from any panel
        // still holding it before it is added to the page.
        if (slider.Parent is Panel parent) parent.Children.Remove(slider);
        page.Children.Add(slider);
    }
    private void ShowLab()
    {
        Begin("03  •  LIVE AM DETECTOR LAB", "The cyan trace represents a 455 kilohertz amplitude-modulated IF signal (carrier cycles visually compressed). The orange trace represents the diode's rectified waveform, and the gold trace represents recovered audio. Adjust modulation depth, audio frequency, and smoothing. Too little smoothing leaves carrier ripple; too much smoothing distorts rapid audio changes. This is a conceptual teaching model, not a time-accurate circuit simulation.");
        AddSlider("Modulation depth (%)", modulation); AddSlider("Audio tone (Hz)", audioFrequency); AddSlider("RC smoothing (%)", smoothing);
        // The readings block is reused too; Draw checks that it is on the page before writing to
        // it.
        page.Children.Add(readings);
        scope = new Canvas { Width = 760, Height = 350, Background = new SolidColorBrush(Color.FromRgb(19, 54, 43)) };
        page.Children.Add(new Viewbox { Child = scope, Height = 350, Stretch = Stretch.Uniform, Margin = new Thickness(0, 12, 0, 0) });
        Draw();
    }
    private void Draw()
    {
        // Returns unless the lab page is built, which keeps slider events on other pages from
        // drawing.
        if (scope is null || !page.Children.Contains(readings)) return;
        // depth and smooth run 0 to 1. fa is the number of audio cycles across the plot: 700 Hz
        // gives 1 + 700/750 ≈ 1.93, 100 Hz gives about 1.13, and 3000 Hz gives 5.
        var c = scope; c.Children.Clear(); double depth = modulation.Value / 100, fa = 1 + audioFrequency.Value / 750, smooth = smoothing.Value / 100;
        // Below 0.25 counts as low and above 0.82 as high; the default 55% falls in the moderate
        // text.
        readings.Text = $"Modulation: {modulation.Value:0}%     Audio: {audioFrequency.Value:0} Hz     Smoothing: {smoothing.Value:0}%\n" +
            (smooth < 0.25 ? "Low smoothing: more carrier ripple." : smooth > 0.82 ? "High smoothing: audio envelope may be distorted." : "Moderate smoothing: envelope recovery is clearer.");
        DrawLabel(c, "455 kHz AM INPUT — cyan", 12, 6, Brushes.LightCyan); DrawLabel(c, "DIODE RECTIFIED — orange", 12, 118, Brushes.Orange); DrawLabel(c, "RECOVERED AUDIO — gold", 12, 235, Brushes.Gold);
        var input = new Polyline { Stroke = Brushes.LightCyan, StrokeThickness = 1.8 }; var rectified = new Polyline { Stroke = Brushes.Orange, StrokeThickness = 1.7 }; var audio = new Polyline { Stroke = Brushes.Gold, StrokeThickness = 2.6 };
        // 721 samples, drawn from x 20 to 740 on the canvas.
        for (int x = 0; x <= 720; x++)
        {
            // The carrier always shows 30 cycles whatever the settings. The envelope swings
            // between 1 − depth and 1 + depth; at 65% that is 0.35 to 1.65.
            double t = x / 720.0; double envelope = 1 + depth * Math.Sin(2 * Math.PI * fa * t); double carrier = Math.Sin(2 * Math.PI * 30 * t);
            // Centred on y 75 at 24 px per unit, so at 65% depth the peak swing is about 1.65 × 24
            // ≈ 40 px.
            input.Points.Add(new Point(20 + x, 75 - 24 * envelope * carrier));
            // Half-wave rectification: negative carrier halves become zero. Pulses rise from a
            // baseline at y 199, up to 62 px at full modulation.
            double positive = Math.Max(0, carrier); rectified.Points.Add(new Point(20 + x, 199 - 31 * envelope * positive));
            // Ripple at the carrier rate with an amplitude of 7 × (1 − smooth) px: 7 px at 0%,
            // about 3.15 px at 55%, none at 100%.
            double carrierRipple = (1 - smooth) * 7 * Math.Sin(2 * Math.PI * 30 * t);
            // Uses the same 0.82 threshold as the reading text. At 100% smoothing it takes (1 -
            // 0.82) * 50 = 9 px off the audio amplitude, which never drops below zero.
            double distortion = smooth > 0.82 ? (smooth - 0.82) * 50 : 0;
            // Audio amplitude is depth × 30 px, so 65% gives 19.5 px. Because canvas y grows
            // downward, subtracting from the 298 baseline draws positive values upward.
            double envelopeOut = Math.Max(0, depth * 30 - distortion) * Math.Sin(2 * Math.PI * fa * t); audio.Points.Add(new Point(20 + x, 298 - envelopeOut - carrierRipple));
        }
        // The traces are added after the labels, so they draw over them.
        c.Children.Add(input); c.Children.Add(rectified); c.Children.Add(audio);
    }
    /// <summary>
    /// Like Label, but with a caller-chosen brush and a fixed 14-point size, for use on the dark
    /// scope.
    /// </summary>
    private static void DrawLabel(Canvas c, string text, double x, double y, Brush brush)
    {
        var label = new TextBlock { Text = text, Foreground = brush, FontSize = 14, FontWeight = FontWeights.Bold };
        Canvas.SetLeft(label, x); Canvas.SetTop(label, y);
        c.Children.Add(label);
    }
    private void ShowLesson()
    {
        // The lesson page has no drawing; Begin alone sets the text and narration, and with scope
        // null, slider changes do nothing here.
        Begin("04  •  COMPLETE AM DETECTOR LESSON", "1. INPUT: The IF amplifier supplies a 455 kilohertz AM carrier. The audio is encoded in its changing amplitude, not in its carrier frequency.\n\n2. RECTIFICATION: The detector diode passes one polarity of the IF signal, producing pulses whose peaks follow the transmitted audio envelope.\n\n3. FILTERING: The resistor and capacitor reduce rapid carrier ripple while following slower audio variations. The RC time constant must be much longer than one carrier cycle but short enough for the highest wanted audio frequencies.\n\n4. OUTPUT: The recovered audio waveform is delivered to the Audio Amplifier. A practical receiver may also remove DC and derive automatic gain control (AGC) from a detector-related signal.\n\n5. EXPERIMENT: Open LIVE DETECTOR LAB. Increase modulation depth to see a larger recovered audio wave. Change audio frequency and smoothing to observe the trade-off between ripple and distortion.\n\n6. IMPORTANT: Overmodulation and imperfect filtering cause distortion. This simplified lesson is intended to show the principle of envelope detection, not to substitute for a fully engineered radio circuit.");
    }
}
