/*
 * Builds a WPF classroom window with four pages (schematic, component photos, live amplifier lab
 * and a written lesson), chosen from a row of buttons and shown one at a time in a shared
 * scrolling panel. Every page starts through Begin, which stops speech, empties the panel, clears
 * the scope canvas and stores the page text that the read button speaks. The lab's four sliders
 * and its readings block are created once as fields and re-added on each visit, so their settings
 * persist between pages. Each slider change calls Draw, which only redraws while the lab page has
 * created the scope canvas.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RenneRen
{
    public sealed class AudioAmplifierClassroomWindow : Window
    {
        /// <summary>
        /// Single container that every page rebuilds, so switching pages never stacks old content.
        /// </summary>
        private readonly StackPanel page = new StackPanel { Margin = new Thickness(24) };
        /// <summary>
        /// Input level in millivolts; Draw divides by 1000 to get volts.
        /// </summary>
        private readonly Slider input = new Slider { Minimum = 10, Maximum = 200, Value = 50, Width = 390, TickFrequency = 10 };
        private readonly Slider gain = new Slider { Minimum = 1, Maximum = 30, Value = 8, Width = 390, TickFrequency = 1 };
        private readonly Slider frequency = new Slider { Minimum = 100, Maximum = 3000, Value = 700, Width = 390, TickFrequency = 100 };
        private readonly Slider load = new Slider { Minimum = 4, Maximum = 16, Value = 8, Width = 390, TickFrequency = 2 };
        private readonly TextBlock readings = new TextBlock { FontSize = 16, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap };
        /// <summary>
        /// Non-null only while the lab page is displayed; Draw uses it as its guard.
        /// </summary>
        private Canvas scope;
        /// <summary>
        /// Body text of the current page, spoken by the read button.
        /// </summary>
        private string narration = "";

        public AudioAmplifierClassroomWindow()
        {
            Title = "MELDANIX RadioLab • Audio Amplifier Classroom"; Width = 1060; Height = 790; MinWidth = 810; MinHeight = 620; WindowStartupLocation = WindowStartupLocation.CenterOwner;
            AntiqueTheme.Apply(this);
            var root = new DockPanel(); Content = root;
            var nav = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(18, 12, 18, 0) };
            DockPanel.SetDock(nav, Dock.Top); root.Children.Add(nav);
            // Each caption is paired with the page method its button opens.
            foreach (var item in new (string, Action)[]{ ("SCHEMATIC", ShowSchematic), ("REAL COMPONENTS", ShowComponents), ("LIVE AUDIO LAB", ShowLab), ("FULL LESSON", ShowLesson) })
            { var action = item.Item2; var b = new Button { Content = item.Item1, Margin = new Thickness(4), Padding = new Thickness(12, 8, 12, 8) }; b.Click += (_,_) => action(); nav.Children.Add(b); }
            var bar = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(16) };
            var read = new Button { Content = "READ THIS PAGE", Margin = new Thickness(4), Padding = new Thickness(15, 8, 15, 8) }; read.Click += (_,_) => SpeechController.Speak(this, narration);
            var home = new Button { Content = "RETURN TO WORKBENCH", Margin = new Thickness(4), Padding = new Thickness(15, 8, 15, 8) }; home.Click += (_,_) => Close();
            bar.Children.Add(read); bar.Children.Add(home); DockPanel.SetDock(bar, Dock.Bottom); root.Children.Add(bar);
            // Added last, so the DockPanel gives the scroll area whatever space the top and bottom
            // bars leave.
            root.Children.Add(new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Content = page });
            // Slider handlers are attached once here, and ShowSchematic runs last so the window
            // opens on the first page.
            input.ValueChanged += (_,_) => Draw(); gain.ValueChanged += (_,_) => Draw(); frequency.ValueChanged += (_,_) => Draw(); load.ValueChanged += (_,_) => Draw(); Closed += (_,_) => SpeechController.StopAll(); ShowSchematic();
        }

        /// <summary>
        /// Setting scope to null means slider events fired while another page is shown cannot draw
        /// onto a canvas that is no longer displayed.
        /// </summary>
        private void Begin(string title, string body) { SpeechController.StopAll(); page.Children.Clear(); scope = null; narration = body; page.Children.Add(new TextBlock { Text = title, FontSize = 23, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 14) }); page.Children.Add(new TextBlock { Text = body, FontSize = 17, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 18) }); }
        private static void Wire(Canvas c, double x1, double y1, double x2, double y2) { c.Children.Add(new Line { X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Stroke = Brushes.SaddleBrown, StrokeThickness = 3 }); }
        private static void Label(Canvas c, string text, double x, double y, int size = 15) { var t = new TextBlock { Text = text, FontSize = size, FontWeight = FontWeights.Bold, Foreground = Brushes.SaddleBrown }; Canvas.SetLeft(t, x); Canvas.SetTop(t, y); c.Children.Add(t); }
        private void ShowSchematic()
        {
            Begin("01  •  AUDIO AMPLIFIER — SIGNAL FLOW SCHEMATIC", "The AM detector provides a small audio-frequency voltage. An input coupling capacitor blocks detector DC while passing the changing audio. A biased amplifier stage provides voltage gain. An output driver provides current for the speaker load. Negative feedback can improve linearity and reduce distortion. The speaker converts electrical power into sound. This block schematic illustrates the principles, not a construction-ready circuit.");
            var c = new Canvas { Width = 780, Height = 280, Background = Brushes.AntiqueWhite };
            page.Children.Add(new Viewbox { Child = c, Height = 290, Stretch = Stretch.Uniform });
            Label(c, "DETECTOR", 5, 78); Label(c, "AUDIO IN", 5, 99);
            // The two short vertical lines at x 116 and 130 are the plates of the coupling
            // capacitor, with the signal wire broken between them.
            Wire(c, 10, 153, 116, 153); Wire(c, 116, 133, 116, 173); Wire(c, 130, 133, 130, 173); Wire(c, 130, 153, 198, 153);
            Label(c, "COUPLING C", 85, 191, 13);
            var stage1 = new Border { Width = 143, Height = 85, Background = Brushes.Bisque, BorderBrush = Brushes.SaddleBrown, BorderThickness = new Thickness(3), CornerRadius = new CornerRadius(5) }; Canvas.SetLeft(stage1, 198); Canvas.SetTop(stage1, 111); c.Children.Add(stage1); Label(c, "VOLTAGE", 216, 125); Label(c, "GAIN", 238, 150);
            Wire(c, 341, 153, 408, 153);
            var stage2 = new Border { Width = 146, Height = 85, Background = Brushes.Bisque, BorderBrush = Brushes.SaddleBrown, BorderThickness = new Thickness(3), CornerRadius = new CornerRadius(5) }; Canvas.SetLeft(stage2, 408); Canvas.SetTop(stage2, 111); c.Children.Add(stage2); Label(c, "OUTPUT", 434, 125); Label(c, "DRIVER", 437, 150);
            Wire(c, 554, 153, 650, 153);
            // The speaker circle is placed with a Margin rather than Canvas.SetLeft/SetTop, which
            // offsets it by the same 650, 117 amount from the canvas corner.
            c.Children.Add(new Ellipse { Width = 72, Height = 72, Stroke = Brushes.SaddleBrown, StrokeThickness = 3, Fill = Brushes.Wheat, Margin = new Thickness(650, 117, 0, 0) });
            Label(c, "SPEAKER", 640, 198);
            // Loop runs from the top edge of the output driver (y 111) up to y 65 and back down to
            // the top of the gain stage, drawing feedback from output to input.
            Wire(c, 480, 111, 480, 65); Wire(c, 480, 65, 270, 65); Wire(c, 270, 65, 270, 111); Label(c, "NEGATIVE FEEDBACK (conceptual)", 285, 39, 13);
            Label(c, "LOW-LEVEL AUDIO", 8, 18, 13); Label(c, "HIGHER AUDIO POWER", 571, 18, 13);
        }
        private void ShowComponents()
        {
            Begin("02  •  REAL AUDIO AMPLIFIER COMPONENTS", "An audio amplifier may use transistors or an integrated amplifier, resistors to set bias and gain, and capacitors for coupling, supply decoupling, and feedback. The photographs below are representative parts from our component collection. A real amplifier also needs a suitable supply, heat management, stable bias, and an output stage matched to the loudspeaker.");
            var grid = new System.Windows.Controls.Primitives.UniformGrid { Columns = 2, Margin = new Thickness(6, 10, 6, 10) }; page.Children.Add(grid);
            foreach (var item in new[] { ("transistor.png", "TRANSISTOR — active amplification"), ("RESISTOR.png", "RESISTOR — bias and feedback"), ("FIX_CAP.png", "CAPACITOR — coupling and filtering"), ("integrated_circuit.png", "TRANSISTOR PACKAGES — physical devices") })
            {
                var panel = new StackPanel { Margin = new Thickness(12) };
                // Images load from pack resources under Assets/Components; if creating the image
                // throws, a placeholder caption replaces it and the grid cell still gets its
                // label.
                try { panel.Children.Add(new Image { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Assets/Components/" + item.Item1)), Height = 135, Stretch = System.Windows.Media.Stretch.Uniform }); }
                catch { panel.Children.Add(new TextBlock { Text = "Representative photograph unavailable", TextAlignment = TextAlignment.Center }); }
                panel.Children.Add(new TextBlock { Text = item.Item2, FontSize = 14, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap, TextAlignment = TextAlignment.Center });
                grid.Children.Add(panel);
            }
        }
        /// <summary>
        /// A WPF element can have only one parent, so the reused slider is detached from any panel
        /// still holding it before being added again.
        /// </summary>
        private void AddSlider(string label, Slider slider) { page.Children.Add(new TextBlock { Text = label, FontSize = 16, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 8, 0, 2) }); if (slider.Parent is Panel p) p.Children.Remove(slider); page.Children.Add(slider); }
        private void ShowLab()
        {
            Begin("03  •  LIVE AUDIO AMPLIFIER LAB", "Adjust the recovered detector audio voltage, amplifier voltage gain, audio pitch, and speaker resistance. The graph compares the small input waveform with the larger output waveform. The model assumes an ideal amplifier with a 2 volt peak output limit: a higher requested output clips and introduces distortion. This is a conceptual signal laboratory, not a calibrated power amplifier.");
            // The readings block is also a reused field, placed between the sliders and the scope.
            AddSlider("INPUT AUDIO — peak millivolts", input); AddSlider("VOLTAGE GAIN — times", gain); AddSlider("AUDIO FREQUENCY — hertz", frequency); AddSlider("SPEAKER LOAD — ohms", load); page.Children.Add(readings);
            scope = new Canvas { Width = 800, Height = 260, Background = new SolidColorBrush(Color.FromRgb(20, 54, 42)) };
            page.Children.Add(new Viewbox { Child = scope, Height = 260, Stretch = Stretch.Uniform, Margin = new Thickness(0, 16, 0, 0) });
            // Drawn once immediately so the readings and waveforms appear before any slider moves.
            Draw();
        }
        private void Draw()
        {
            // Slider changes on pages other than the lab end here.
            if (scope == null) return;
            scope.Children.Clear();
            // With the default settings, 50 mV becomes 0.05 V and times gain 8 gives 0.4 V
            // requested, under the 2 V cap. At 200 mV and gain 30 the request is 6 V, but
            // outputPeak stays 2.0.
            double inputPeak = input.Value / 1000.0, requested = inputPeak * gain.Value, outputPeak = Math.Min(2.0, requested); double resistance = load.Value;
            // Sine RMS is peak divided by √2, and power is RMS² over load. Defaults: 0.4 / 1.4142
            // ≈ 0.283 V, squared 0.08, over 8 Ω gives 0.01 W, shown as 10.0 mW. A clipped 2 V into
            // 4 Ω gives 2 / 4 = 0.5 W, or 500 mW.
            double rms = outputPeak / Math.Sqrt(2), power = (rms * rms) / resistance;
            // The message is chosen by comparing the unclamped requested voltage with 2.0, so
            // exactly 2 V still counts as linear.
            readings.Text = $"Input: {input.Value:0} mV peak    Gain: ×{gain.Value:0}    Output: {outputPeak:0.000} V peak" +
                $"\nFrequency: {frequency.Value:0} Hz    Load: {resistance:0} Ω    Idealized output: {power * 1000.0:0.0} mW" +
                (requested > 2.0 ? "\nCLIPPING! Requested voltage exceeds the 2 V peak demonstration limit." : "\nLINEAR REGION — frequency unchanged, amplitude increased.");
            // Zero axis at y 130, the vertical middle of the 260-pixel canvas.
            scope.Children.Add(new Line { X1 = 0, Y1 = 130, X2 = 800, Y2 = 130, Stroke = Brushes.Gray, StrokeThickness = 1 });
            var blue = new Polyline { Stroke = Brushes.LightSkyBlue, StrokeThickness = 2 }; var gold = new Polyline { Stroke = Brushes.Gold, StrokeThickness = 2.6 };
            // A compressed display count, not a true time scale: 700 Hz shows about 2.82 cycles
            // across the width, 100 Hz about 2.12 and 3000 Hz about 5.53.
            double cycles = 2 + frequency.Value / 850.0;
            // A step of 2 pixels gives 401 points from x 0 to 800 inclusive.
            for (int x = 0; x <= 800; x += 2)
            {
                double wave = Math.Sin(2 * Math.PI * cycles * x / 800.0);
                // Input is scaled at 50 pixels per volt, so the default 0.05 V swings only 2.5
                // pixels. Y is subtracted because canvas y grows downward.
                blue.Points.Add(new Point(x, 130 - inputPeak * 50 * wave));
                // Each sample is clamped to ±2 V before scaling at 45 pixels per volt. Any request
                // above 2 V therefore draws flat tops at 90 pixels from the axis, while the
                // readings report the same cap.
                gold.Points.Add(new Point(x, 130 - Math.Clamp(requested * wave, -2.0, 2.0) * 45));
            }
            // Added after the axis line so both waveforms are drawn over it.
            scope.Children.Add(blue); scope.Children.Add(gold);
            var legend = new TextBlock { Text = "BLUE: detector audio input     GOLD: amplified output", Foreground = Brushes.White, FontSize = 14 }; Canvas.SetLeft(legend, 15); Canvas.SetTop(legend, 12); scope.Children.Add(legend);
        }
        private void ShowLesson()
        {
            // Text-only page: scope stays null here, so moving sliders has no visible effect until
            // the lab is reopened.
            Begin("04  •  FULL LESSON — FROM DETECTOR TO SPEAKER", "1. INPUT: The detector recovers audio-frequency variations from the AM signal. These variations may be too weak to drive a speaker directly.\n\n2. COUPLING: An input capacitor can pass AC audio while blocking the detector's DC bias. Its value and the input impedance set a low-frequency cutoff.\n\n3. GAIN: A transistor or audio amplifier IC uses energy from a power supply to create a larger replica of the input waveform. Amplification does not create the original information or change its pitch.\n\n4. POWER: The output stage must deliver current as well as voltage to a low-resistance speaker. The speaker load and available supply voltage limit the power.\n\n5. LINEARITY: Excessive gain or insufficient supply voltage causes clipping, distorting the recovered audio. Negative feedback can reduce distortion when properly designed.\n\n6. OUTPUT: The amplified audio waveform passes to the speaker, which converts electrical variations into pressure waves that the listener hears.\n\n7. EXPERIMENT: In the Live Audio Lab, raise the gain until clipping appears. Compare a four-ohm and sixteen-ohm load. The power values are idealized and do not account for amplifier efficiency or device current limits.\n\n8. SIGNAL PATH: ANTENNA → RF TUNER → RF AMPLIFIER → MIXER (+ LOCAL OSCILLATOR) → 455 kHz IF → AM DETECTOR → AUDIO AMPLIFIER → SPEAKER.");
        }
    }
}
