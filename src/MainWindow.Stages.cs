/*
 * Builds the ANTENNA VFO face and the RF tuner's C1 control, opens the RF tuner and generic stage
 * test dialogs, and holds a table of descriptive signal facts for each module. The VFO knob
 * changes a working frequency, antennaKnobUnwrappedMHz; only SAVE copies it into
 * antennaFrequencyMHz, the value the other stages read. The tuner's C1 lives in rfTunerC1Pf and is
 * changed only through SetRfTunerC1, which updates the readout and the scope; TunerResonanceMHz
 * derives the tuned frequency from it. Each generic stage test keeps its state in a StageTest
 * object whose methods handle the buttons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using RenneRen.Workbench;

namespace RenneRen;

/// <summary>
/// The ANTENNA and RF TUNER faces, the RF tuner and remaining stages' dialogs, and the signal facts
/// that the jacks' popups read.
/// </summary>
public partial class MainWindow
{
    /// <summary>
    /// Resonance of L1 = 250 µH with C1; 180 pF gives about 0.750 MHz.
    /// </summary>
    double TunerResonanceMHz => 1 / (2 * Math.PI * Math.Sqrt(250e-6 * rfTunerC1Pf * 1e-12)) / 1e6;
    /// <summary>
    /// The same resonance in kHz, for the C1 readout; the 180 pF example gives about 750 kHz.
    /// </summary>
    double NominalFrequencyKhz => TunerResonanceMHz * 1000;

    /// <summary>
    /// The knob turns by dragging: 100 kHz per turn within 0.530–1.700 MHz. SAVE makes the knob's
    /// frequency the saved ANTENNA frequency that the tests, the scope and the popups read.
    /// </summary>
    UIElement CreateAntennaVfoFace()
    {
        var face = new Canvas { Width = 250, Height = 250, Background = Brushes.Transparent };
        face.Children.Add(new TextBlock { Text = "ANTENNA  •  VFO", Foreground = Brushes.Wheat, FontSize = 15, FontWeight = FontWeights.Bold }.Put(16, 8));
        // The knob starts from the saved frequency, or from 0.75 MHz while nothing is saved.
        antennaKnobUnwrappedMHz = antennaFrequencyMHz ?? .75;
        antennaVfoReadout = new TextBlock { Foreground = Brushes.LightGreen, FontFamily = new FontFamily("Consolas"), FontSize = 15, FontWeight = FontWeights.Bold };
        face.Children.Add(new Border { Width = 200, Padding = new Thickness(8, 4, 8, 4), Background = Brushes.Black, BorderBrush = Brushes.DimGray, BorderThickness = new Thickness(2), CornerRadius = new CornerRadius(4), Child = antennaVfoReadout }.Put(20, 32));
        // Rotates the pointer line about the knob's centre, (50, 50).
        antennaVfoPointer = new RotateTransform(0, 50, 50);
        var knob = new Canvas { Width = 100, Height = 100, Background = Brushes.Transparent, Cursor = Cursors.Hand, Children = {
            new Ellipse { Width = 100, Height = 100, Fill = new RadialGradientBrush(Colors.Silver, Colors.DimGray), Stroke = Brushes.Black, StrokeThickness = 2 },
            new Line { X1 = 50, Y1 = 50, X2 = 50, Y2 = 8, Stroke = Brushes.OrangeRed, StrokeThickness = 4, RenderTransform = antennaVfoPointer } } };
        // 0° at the top, growing clockwise.
        double KnobAngle(MouseEventArgs e) { var p = e.GetPosition(knob); return Math.Atan2(p.X - 50, 50 - p.Y) * 180 / Math.PI; }
        // Capturing the mouse keeps move and release events arriving even when the drag leaves the
        // knob.
        knob.MouseLeftButtonDown += (_, e) => { antennaKnobDragging = true; antennaKnobLastAngle = KnobAngle(e); knob.CaptureMouse(); e.Handled = true; };
        knob.MouseMove += (_, e) =>
        {
            if (!antennaKnobDragging) return;
            double angle = KnobAngle(e), turned = angle - antennaKnobLastAngle;
            // Unwrapped across ±180°, so passing the bottom of the knob does not jump a whole turn.
            if (turned > 180) turned -= 360; else if (turned < -180) turned += 360;
            antennaKnobLastAngle = angle;
            // A full turn adds 0.1 MHz, so 90° clockwise adds 0.025 MHz. The clamp holds 0.53–1.7
            // MHz, and because the last angle is still recorded, turning back from a limit takes
            // effect at once.
            antennaKnobUnwrappedMHz = Math.Clamp(antennaKnobUnwrappedMHz + turned / 360 * .1, .53, 1.7);
            ShowAntennaVfo();
        };
        knob.MouseLeftButtonUp += (_, e) => { antennaKnobDragging = false; knob.ReleaseMouseCapture(); e.Handled = true; };
        // Losing capture without a release, for example when another window takes it, also ends
        // the drag.
        knob.LostMouseCapture += (_, _) => antennaKnobDragging = false;
        face.Children.Add(knob.Put(75, 90));
        face.Children.Add(new TextBlock { Text = "DRAG THE KNOB  •  100 kHz PER TURN", Foreground = Brushes.Wheat, FontSize = 10 }.Put(36, 194));
        var save = new Button { Content = "SAVE", Width = 80, Cursor = Cursors.Hand };
        save.Click += (_, e) =>
        {
            e.Handled = true;
            // Rounded to three decimals, which is whole kilohertz, before it becomes the shared
            // value.
            double saved = Math.Round(antennaKnobUnwrappedMHz, 3);
            antennaFrequencyMHz = saved;
            ShowAntennaVfo();
            InstructorText.Text = $"ANTENNA frequency saved: {saved:0.000} MHz ({saved * 1000:0} kHz). The RF tuner, RF amplifier and mixer tests, the scope and the jack popups now use it.";
            RefreshScopeSignal();
        };
        face.Children.Add(save.Put(85, 212));
        ShowAntennaVfo();
        return face;
    }
    void ShowAntennaVfo()
    {
        // One pointer turn per 0.1 MHz. For example, 0.75 MHz gives 7.5 turns, and 2700° % 360 =
        // 180°, so the pointer points straight down.
        if (antennaVfoPointer != null) antennaVfoPointer.Angle = antennaKnobUnwrappedMHz / .1 * 360 % 360;
        // The knob value and the saved value are shown separately, so an unsaved change is
        // visible.
        if (antennaVfoReadout != null) antennaVfoReadout.Text = $"VFO   {antennaKnobUnwrappedMHz:0.000} MHz\n" + (antennaFrequencyMHz is double saved ? $"SAVED {saved:0.000} MHz" : "NOT SAVED");
    }

    /// <summary>
    /// The RF tuner's C1, made like the LO's: select it, then the wheel steps 1 pF within 20–365 pF.
    /// </summary>
    UIElement CreateRfTunerC1Control()
    {
        var host = new Grid { Width = 175, Height = 115, Background = Brushes.Transparent, Cursor = Cursors.Hand,
            ToolTip = "Select C1; wheel changes tuner capacitance by 1 pF." };
        var border = new Border { BorderBrush = Brushes.Transparent, BorderThickness = new Thickness(2),
            CornerRadius = new CornerRadius(5), IsHitTestVisible = false };
        rfTunerC1Selector = border;
        host.Children.Add(border);
        rfTunerC1Readout = new TextBlock { Foreground = Brushes.DarkGoldenrod, Background = Brushes.WhiteSmoke, FontSize = 12,
            FontWeight = FontWeights.Bold, TextAlignment = TextAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Bottom,
            IsHitTestVisible = false };
        host.Children.Add(rfTunerC1Readout);
        host.PreviewMouseLeftButtonDown += (_, e) => { border.BorderBrush = Brushes.Goldenrod; e.Handled = true; };
        host.PreviewMouseWheel += (_, e) =>
        {
            border.BorderBrush = Brushes.Goldenrod;
            // Turning the wheel forward lowers C1 and raises f₀, by one picofarad per event.
            SetRfTunerC1(rfTunerC1Pf + (e.Delta > 0 ? -1 : 1));
            e.Handled = true;
        };
        // Fills the new readout once with the current value.
        SetRfTunerC1(rfTunerC1Pf);
        return host;
    }
    void SetRfTunerC1(double pf)
    {
        // Whole picofarads clamped to 20–365 pF, which is about 2251 kHz down to 527 kHz with the
        // 250 µH coil.
        rfTunerC1Pf = Math.Clamp(Math.Round(pf), 20, 365);
        if (rfTunerC1Readout != null)
            rfTunerC1Readout.Text = $"C1 = {rfTunerC1Pf:0} pF\nf₀ ≈ {NominalFrequencyKhz:0} kHz";
        RefreshScopeSignal();
    }

    /// <summary>
    /// The tuner's parts list comes from the shared stage parts-list dialog, keyed by stage name.
    /// </summary>
    void ShowRfTunerPartsList() => ShowStagePartsList("RF TUNER");

    /// <summary>
    /// Modal tuner test: the frequency box is seeded with the current resonance, and
    /// MeasureTunerResponse runs with the box and output block once before the dialog shows and
    /// again on each click.
    /// </summary>
    void ShowRfTunerTest()
    {
        var window = new Window { Title = "MELDANIX RadioLab — RF TUNER TEST I/P–O/P", Owner = this, Width = 600, Height = 400,
            WindowStartupLocation = WindowStartupLocation.CenterOwner, Background = new SolidColorBrush(Color.FromRgb(0x0D, 0x23, 0x27)) };
        var root = new StackPanel { Margin = new Thickness(20) };
        AddDialogHeading(root, "RF TUNER — TEST I/P–O/P");
        root.Children.Add(new TextBlock { Text = "Tuner frequency (MHz)", Foreground = Brushes.WhiteSmoke, Margin = new Thickness(0, 0, 0, 4) });
        // Formatted with the invariant culture, so the decimal separator is always a dot whatever
        // the user's locale.
        var tune = new TextBox { Text = TunerResonanceMHz.ToString("0.000", CultureInfo.InvariantCulture), Width = 140, HorizontalAlignment = HorizontalAlignment.Left };
        root.Children.Add(tune);
        var output = new TextBlock { Margin = new Thickness(0, 14, 0, 0), FontSize = 14, TextWrapping = TextWrapping.Wrap };
        var measure = new Button { Content = "MEASURE I/P–O/P", Padding = new Thickness(10), Width = 185, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 12, 0, 0) };
        measure.Click += (_, _) => MeasureTunerResponse(tune, output);
        root.Children.Add(measure);
        root.Children.Add(output);
        MeasureTunerResponse(tune, output);
        window.Content = root;
        window.ShowDialog();
    }

    private sealed partial class StageTest
    {
        /// <summary>
        /// The stage name passed to ShowStageTest, which also appears in the window title and
        /// heading.
        /// </summary>
        public string stage;
        public TextBlock status;
        public MainWindow mainWindow;
        /// <summary>
        /// The dialog window, assigned right after the holder is created.
        /// </summary>
        public Window window;
    }
    /// <summary>
    /// TEST I/P–O/P of the 455 kHz IF, AM DETECTOR, AUDIO AMPLIFIER and SPEAKER, built as the LO
    /// test is; the status is filled once before the dialog shows.
    /// </summary>
    void ShowStageTest(string stage)
    {
        // The holder carries the stage name, status block and main window, so the button handlers,
        // which are its own methods, can reach them.
        var test = new StageTest { stage = stage, mainWindow = this, status = new TextBlock { Margin = new Thickness(0, 18, 0, 12), FontSize = 14, TextWrapping = TextWrapping.Wrap } };
        test.window = new Window { Title = "MELDANIX RadioLab — " + stage + " TEST I/P–O/P", Owner = this, Width = 560, Height = 420,
            WindowStartupLocation = WindowStartupLocation.CenterOwner, Background = Brushes.FloralWhite };
        var panel = new StackPanel { Margin = new Thickness(18) };
        panel.Children.Add(new TextBlock { Text = stage + " — TEST I/P–O/P", FontSize = 17, FontWeight = FontWeights.Bold });
        panel.Children.Add(test.status);
        var measure = new Button { Content = "MEASURE I/P–O/P", Padding = new Thickness(8), HorizontalAlignment = HorizontalAlignment.Left };
        measure.Click += test.Measure_Click;
        panel.Children.Add(measure);
        var close = new Button { Content = "CLOSE", Padding = new Thickness(8), HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 18, 0, 0) };
        close.Click += test.Close_Click;
        panel.Children.Add(close);
        test.ShowStatus();
        test.window.Content = panel;
        test.window.ShowDialog();
    }

    /// <summary>
    /// One entry per module; every module's name is looked up from some jack. Levels follow the
    /// scope's model: 1 mV at the antenna, up to 0.75 mV through the tuner, ×5 in the RF amplifier,
    /// ×0.316 in the mixer, 3 mV of IF, 0.7 mV of detected audio and 8 mV from the audio amplifier.
    /// </summary>
    static readonly Dictionary<string, (string Type, string Frequency, string Level, string Modulation, string Waveform, string Purpose, string Scope, string Learning)> signalFacts = new()
    {
        ["ANTENNA"] = ("Radio-frequency (RF) voltage from many stations at once", "Whole medium-wave band, 530–1700 kHz", "About 1 mV", "AM on every station's carrier", "A jumble of sine carriers of different sizes", "Turns passing electromagnetic waves into a small RF voltage for the tuner", "A busy, irregular RF trace; the saved VFO frequency is the station you want", "An antenna cannot choose a station: it collects them all, and the tuner does the choosing."),
        ["RF TUNER"] = ("Selected RF signal", "The station the L1/C1 tank is tuned to, in 530–1700 kHz", "Up to 0.75 mV on tune, much less off tune", "AM, unchanged", "One clean carrier with a slowly varying envelope", "A parallel LC tank passes its resonant frequency and weakens the others", "Turn C1 and watch the output rise as f₀ meets the saved antenna frequency", "Resonance f₀ = 1 / (2π√LC): smaller C means a higher frequency."),
        ["RF AMPLIFIER"] = ("Amplified RF signal", "Same as its input: the tuned station's frequency", "About 5 × the tuner output (≈3.75 mV)", "AM, unchanged", "A larger copy of the input carrier", "Raises the weak station before mixing, so the mixer's noise matters less", "CH2 has the same frequency as CH1, about five times taller", "An amplifier changes amplitude, not frequency, while it works linearly."),
        ["MIXER"] = ("Mixed products of RF and LO", "Sum and difference of RF and LO; the difference is the 455 kHz IF", "About 0.316 × its RF input (≈1.2 mV)", "AM, carried onto the new frequencies", "A beat pattern of the two inputs", "Multiplies RF and LO, so the station moves to a fixed intermediate frequency", "The output frequency is |LO − RF|; with a high-side LO it reads 455 kHz", "High-side injection: LO = RF + 455 kHz, so 750 kHz needs a 1205 kHz LO."),
        ["LOCAL OSCILLATOR"] = ("Unmodulated RF sine wave", "LO = RF + 455 kHz for high-side injection (about 985–2155 kHz)", "About 1 mV", "None: a steady carrier", "A clean, constant sine wave", "Supplies the mixer's second input, tuned by its own C1", "A constant-amplitude sine; its frequency follows C1", "The LO tracks the station 455 kHz above it, so every station lands on the same IF."),
        ["455 kHz IF"] = ("Intermediate-frequency (IF) signal", "455 kHz", "About 3 mV", "AM, the station's audio on the 455 kHz carrier", "A 455 kHz carrier with the audio envelope", "Filters out the mixer's other products and amplifies the 455 kHz signal", "A steady 455 kHz carrier whose envelope follows the audio", "A fixed IF lets one well-designed filter separate neighbouring stations."),
        ["AM DETECTOR"] = ("Recovered audio", "Audio; a 1 kHz test tone here", "About 0.7 mV", "None: the envelope has become the audio", "A smooth low-frequency wave with a little carrier ripple", "The diode rectifies the IF and the RC filter keeps only the envelope", "The 455 kHz carrier is gone; a slow 1 kHz wave remains", "Demodulation recovers the information that amplitude modulation put on the carrier."),
        ["AUDIO AMPLIFIER"] = ("Amplified audio", "Audio; 1 kHz test tone", "About 8 mV", "None", "A larger copy of the detected audio", "Raises the audio voltage and power enough to drive the speaker", "CH2 is the same 1 kHz wave as CH1, much taller", "Audio gain changes loudness, not pitch."),
        ["SPEAKER"] = ("Sound", "Audio; 1 kHz is heard as the test tone's pitch", "Driven by about 8 mV of amplified audio", "None", "Air pressure following the audio waveform", "The voice coil and magnet move the cone, which moves the air", "Measure the drive voltage across the speaker terminals", "The speaker is the last transducer: electrical audio becomes audible sound.")
    };
}
