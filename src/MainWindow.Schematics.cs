/*
 * Builds the WPF dialogs and fixed drawings that the main window shows for its radio stages. The
 * oscillator, mixer and stage schematics are canvases drawn from lines, ellipses, polygons and
 * text placed at absolute pixel coordinates. The LO test and the parts list are modal dialogs
 * owned by the main window. PositionMixerWave draws sine polylines along the curved links from two
 * source blocks into the mixer. The wave's phase comes from the shared rfPhase field, so
 * PositionMixerLinks must be called again whenever rfPhase changes or a block moves, or the waves
 * stay frozen in place.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace RenneRen;

public partial class MainWindow
{
    /// <summary>
    /// Opens a modal dialog. Its readout TextBlock is filled by UpdateLocalOscillatorReadout once
    /// before the dialog appears, and again on each MEASURE click. ShowDialog blocks the caller
    /// until CLOSE or the window's own close button ends the dialog.
    /// </summary>
    private void ShowLoTest()
    {
        var window = new Window
        {
            Title = "MELDANIX RadioLab — LO TEST I/P–O/P",
            Owner = this,
            Width = 510,
            Height = 325,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            Background = Brushes.FloralWhite
        };
        var panel = new StackPanel { Margin = new Thickness(18) };
        panel.Children.Add(new TextBlock { Text = "LOCAL OSCILLATOR — TEST I/P–O/P", FontSize = 17, FontWeight = FontWeights.Bold });
        var result = new TextBlock { Margin = new Thickness(0, 18, 0, 12), FontSize = 14, TextWrapping = TextWrapping.Wrap };
        panel.Children.Add(result);
        // The local function captures `result`, so the first reading and every later click write
        // into the same TextBlock.
        void Measure() => UpdateLocalOscillatorReadout(result);
        var measure = new Button { Content = "MEASURE I/P–O/P", Padding = new Thickness(8), HorizontalAlignment = HorizontalAlignment.Left };
        measure.Click += (_, _) => Measure();
        panel.Children.Add(measure);
        var close = new Button { Content = "CLOSE", Padding = new Thickness(8), HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 18, 0, 0) };
        close.Click += (_, _) => window.Close();
        panel.Children.Add(close);
        // Takes the first reading before ShowDialog. Without this call, the text area would stay
        // empty until the first click.
        Measure();
        window.Content = panel;
        window.ShowDialog();
    }

    /// <summary>
    /// Returns a fixed 580×345 drawing. IsHitTestVisible is false, so mouse input passes through
    /// it. Label positions a TextBlock through the Canvas attached properties, and Wire returns a
    /// 2-px line in canvas coordinates.
    /// </summary>
    private static UIElement CreateOscillatorComponents()
    {
        var canvas = new Canvas { Width = 580, Height = 345, Background = Brushes.WhiteSmoke, IsHitTestVisible = false };
        UIElement Label(string text, double x, double y, int size = 12)
        {
            var block = new TextBlock { Text = text, FontSize = size };
            Canvas.SetLeft(block, x);
            Canvas.SetTop(block, y);
            return block;
        }
        UIElement Wire(double x1, double y1, double x2, double y2) => new Line
        {
            X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Stroke = Brushes.Black, StrokeThickness = 2
        };
        // Adds two 32-px plates centred on (x, y) at y−6 and y+6. The leads must stop at those
        // rows: Capacitor(353, 149) has plates at 143 and 155, and the wires beside it end at 143
        // and start at 155.
        void Capacitor(double x, double y)
        {
            canvas.Children.Add(Wire(x - 16, y - 6, x + 16, y - 6));
            canvas.Children.Add(Wire(x - 16, y + 6, x + 16, y + 6));
        }

        canvas.Children.Add(Label("LOCAL OSCILLATOR — LC COLPITTS PROTOTYPE", 42, 12, 17));
        canvas.Children.Add(Label("12 V DC  •  high-side injection  •  nominal 0.99–2.23 MHz LO", 40, 39));
        canvas.Children.Add(Label("+12 V", 77, 69));
        canvas.Children.Add(Wire(103, 87, 103, 110));
        canvas.Children.Add(Label("R1 47 kΩ", 114, 99));
        canvas.Children.Add(Wire(103, 110, 103, 151));
        canvas.Children.Add(Label("R2 10 kΩ", 114, 155));
        canvas.Children.Add(Wire(103, 151, 103, 221));
        canvas.Children.Add(Label("GND", 83, 233));
        canvas.Children.Add(Wire(103, 221, 103, 237));
        canvas.Children.Add(Wire(103, 151, 229, 151));
        canvas.Children.Add(Label("Q1 2N3904", 230, 137));
        // Placed with Margin instead of Canvas.SetLeft. On a Canvas, the margin offsets the circle
        // from the origin, so its box is 230–288 by 150–208 and its centre is (259, 179). That
        // matches the base wire ending at 229/151, the wires leaving at x=259 from 150 and 208,
        // and the emitter line starting at 288,179.
        canvas.Children.Add(new Ellipse { Width = 58, Height = 58, Stroke = Brushes.Black, StrokeThickness = 2, Margin = new Thickness(230, 150, 0, 0) });
        canvas.Children.Add(Wire(288, 179, 350, 179));
        canvas.Children.Add(Wire(259, 150, 259, 99));
        canvas.Children.Add(Wire(259, 208, 259, 252));
        canvas.Children.Add(Label("L1 150 µH", 328, 86));
        canvas.Children.Add(Wire(259, 99, 350, 99));
        // Draws the coil as four 15-px loops stepped 13 px apart, so neighbouring loops overlap.
        // They start at x=351, and their 22-px height from top 89 centres them on the y=99 wire.
        for (var i = 0; i < 4; i++)
        {
            canvas.Children.Add(new Ellipse
            {
                Width = 15, Height = 22, Stroke = Brushes.Black, StrokeThickness = 2,
                Margin = new Thickness(351 + i * 13, 89, 0, 0)
            });
        }
        canvas.Children.Add(Wire(416, 99, 469, 99));
        canvas.Children.Add(Wire(469, 99, 469, 179));
        canvas.Children.Add(Wire(350, 179, 469, 179));
        canvas.Children.Add(Label("C1 23–175 pF", 304, 119));
        Capacitor(353, 149);
        canvas.Children.Add(Wire(353, 99, 353, 143));
        canvas.Children.Add(Wire(353, 155, 353, 179));
        canvas.Children.Add(Label("C2 100 pF", 299, 193));
        Capacitor(353, 226);
        canvas.Children.Add(Wire(353, 179, 353, 220));
        canvas.Children.Add(Wire(353, 232, 353, 252));
        canvas.Children.Add(Wire(259, 252, 353, 252));
        canvas.Children.Add(Label("C3 1 nF", 437, 194));
        Capacitor(469, 227);
        canvas.Children.Add(Wire(469, 179, 469, 221));
        canvas.Children.Add(Wire(469, 233, 469, 252));
        canvas.Children.Add(Wire(353, 252, 469, 252));
        canvas.Children.Add(Label("C4 10 pF", 448, 109));
        Capacitor(492, 148);
        canvas.Children.Add(Wire(469, 142, 492, 142));
        canvas.Children.Add(Wire(492, 154, 538, 154));
        canvas.Children.Add(Label("LO OUT", 500, 133));
        canvas.Children.Add(Label("TP-GND", 55, 281));
        canvas.Children.Add(Label("RF tuner and LO are tuned independently.", 55, 301));
        canvas.Children.Add(Label("Candidate component values — bench verification required", 55, 321));
        return canvas;
    }

    /// <summary>
    /// Draws the mixer reference on the same fixed, non-hit-testable 580×345 canvas. L adds an
    /// optional bold weight, and W draws 2-px black lines.
    /// </summary>
    private static UIElement CreateMixerComponents()
    {
        var canvas = new Canvas { Width = 580, Height = 345, Background = Brushes.WhiteSmoke, IsHitTestVisible = false };
        UIElement L(string text, double x, double y, int size = 12, bool bold = false)
        {
            var block = new TextBlock
            {
                Text = text, FontSize = size, FontWeight = bold ? FontWeights.Bold : FontWeights.Normal,
                Foreground = Brushes.Black
            };
            Canvas.SetLeft(block, x);
            Canvas.SetTop(block, y);
            return block;
        }
        UIElement W(double x1, double y1, double x2, double y2) => new Line
        {
            X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Stroke = Brushes.Black, StrokeThickness = 2.0
        };
        canvas.Children.Add(L("DOUBLE-BALANCED DIODE RING MIXER — BUILD REFERENCE", 56, 12, 17, true));
        canvas.Children.Add(L("4 × BAT54 Schottky diodes  •  T1/T2 broadband transformers  •  50 Ω ports", 45, 40, 12));
        canvas.Children.Add(L("RF IN", 12, 111, 13, true));
        canvas.Children.Add(L("LO IN", 12, 246, 13, true));
        canvas.Children.Add(L("T1  1:1 CT", 85, 83, 12, true));
        canvas.Children.Add(L("T2  1:1 CT", 416, 83, 12, true));
        canvas.Children.Add(L("D1", 215, 102, 12, true));
        canvas.Children.Add(L("D2", 344, 102, 12, true));
        canvas.Children.Add(L("D3", 215, 215, 12, true));
        canvas.Children.Add(L("D4", 344, 215, 12, true));

        canvas.Children.Add(W(35, 132, 86, 132));
        canvas.Children.Add(W(35, 268, 86, 268));
        // Draws the two T1 windings, at y=132 for RF and y=268 for LO. Each winding is four 24-px
        // loops whose top sits at cy−12, so it is centred on its wire. The loops step 12 px from
        // x=88 and end near x=139, before the wires resume at 145.
        foreach (var cy in new[] { 132.0, 268.0 })
        {
            for (var i = 0; i < 4; i++)
            {
                canvas.Children.Add(new Ellipse
                {
                    Width = 15, Height = 24, Stroke = Brushes.Black, StrokeThickness = 2,
                    Fill = Brushes.Transparent, Margin = new Thickness(88 + i * 12, cy - 12, 0, 0)
                });
            }
        }
        canvas.Children.Add(W(145, 132, 188, 132));
        canvas.Children.Add(W(145, 268, 188, 268));
        canvas.Children.Add(W(188, 132, 188, 195));
        canvas.Children.Add(W(188, 195, 188, 268));
        canvas.Children.Add(W(188, 132, 400, 132));
        canvas.Children.Add(W(188, 268, 400, 268));
        canvas.Children.Add(W(400, 132, 400, 268));
        // Each tuple is the left tip of a diode: the triangle runs from x to x+19, with the bar at
        // x+19. Two diodes sit on the top rail at y=132 and two on the bottom rail at y=268.
        foreach (var (x, y) in new[] { (224.0, 132.0), (345.0, 132.0), (224.0, 268.0), (345.0, 268.0) })
        {
            canvas.Children.Add(new Polygon
            {
                Points = new PointCollection { new Point(x, y - 11), new Point(x + 19, y), new Point(x, y + 11) },
                Fill = Brushes.White, Stroke = Brushes.Black, StrokeThickness = 2
            });
            canvas.Children.Add(W(x + 19, y - 11, x + 19, y + 11));
        }
        canvas.Children.Add(W(400, 195, 438, 195));
        canvas.Children.Add(W(438, 195, 438, 132));
        // Draws the T2 loops, 14 px wide and stepped 11 px from x=438. With a top of 120 and a
        // height of 24, they are centred on the y=132 rail. The IF OUT wire then starts at x=495.
        for (var i = 0; i < 4; i++)
        {
            canvas.Children.Add(new Ellipse
            {
                Width = 14, Height = 24, Stroke = Brushes.Black, StrokeThickness = 2,
                Margin = new Thickness(438 + i * 11, 120, 0, 0)
            });
        }
        canvas.Children.Add(W(495, 132, 548, 132));
        canvas.Children.Add(L("IF OUT", 497, 107, 12, true));
        return canvas;
    }

    /// <summary>
    /// Refreshes both link waves. The LO wave uses amplitude 5 with 5.5 cycles, against 4 and 4 for
    /// RF.
    /// </summary>
    private void PositionMixerLinks()
    {
        PositionMixerWave(mixerRfConnected, mixerRfSource, mixerRfTarget, mixerRfWave, 4, 4);
        PositionMixerWave(mixerLoConnected, mixerLoSource, mixerLoTarget, mixerLoWave, 5, 5.5);
    }

    /// <summary>
    /// Collapses the polyline unless the link flag is set and both blocks are still children of
    /// Workbench. This also covers a block that was removed while its flag stayed set. Otherwise
    /// the wave is sampled along the link curve.
    /// </summary>
    private void PositionMixerWave(bool connected, Border? source, Border? target, Polyline wave, double amplitude, double cycles)
    {
        if (!connected || source == null || target == null || !Workbench.Children.Contains(source) || !Workbench.Children.Contains(target))
        {
            wave.Visibility = Visibility.Collapsed;
            return;
        }
        var start = OutputPoint(source);
        var end = InputPoint(target);
        // Only the registered RF and LO source/target pairs end at a mixer jack: false selects the
        // RF jack and true the LO jack. Any other pair keeps the generic InputPoint.
        if (target == mixerRfTarget && source == mixerRfSource) end = MixerJackPoint(target, false);
        else if (target == mixerLoTarget && source == mixerLoSource) end = MixerJackPoint(target, true);
        var points = new PointCollection();
        // With 96 steps the loop adds 97 points, so both t=0 and t=1 are included.
        const int steps = 96;
        for (var i = 0; i <= steps; i++)
        {
            var t = i / (double)steps;
            var p = CurvePoint(start, end, t);
            var tangent = CurveTangent(start, end, t);
            // The length is clamped to 0.001, so the divisions below never divide by zero when the
            // tangent has zero length.
            var length = Math.Max(0.001, Math.Sqrt(tangent.X * tangent.X + tangent.Y * tangent.Y));
            // The waveform follows the same curved link path and oscillates mainly
            // perpendicular to it; the small envelope keeps each terminal readable.
            var envelope = Math.Sin(Math.PI * t);
            // The envelope sin(πt) is 0 at both ends and 1 at t=0.5, so the wave starts and ends
            // exactly on the path. Subtracting rfPhase·1.6 slides the crests along the link as
            // rfPhase changes. Example with amplitude 4, cycles 4, rfPhase 0 and t=0.5625:
            // sin(2π·2.25)=1 and the envelope is about 0.98, so the offset is about 3.92 px.
            var offset = amplitude * envelope * Math.Sin(2 * Math.PI * (cycles * t - rfPhase * 1.6));
            // (−tangent.Y, tangent.X)/length is the unit tangent rotated by 90°, so the offset
            // pushes each point perpendicular to the curve.
            points.Add(new Point(p.X - tangent.Y / length * offset, p.Y + tangent.X / length * offset));
        }
        wave.Points = points;
        wave.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Draws one stage on a fixed canvas. Unlike the earlier builders, these helpers add to the
    /// canvas directly. The stage string is matched exactly against AM DETECTOR, AUDIO AMPLIFIER
    /// and SPEAKER. Any other value, including an empty string, falls to the last branch, which
    /// draws the 455 kHz transistor IF stage.
    /// </summary>
    private static UIElement CreateStageSchematic(string stage)
    {
        var canvas = new Canvas { Width = 580, Height = 345, Background = Brushes.WhiteSmoke, IsHitTestVisible = false };
        var ink = Brushes.Black;
        const double thick = 1.6;
        void L(string text, double x, double y, int size = 12)
        {
            var block = new TextBlock { Text = text, FontSize = size, Foreground = ink };
            Canvas.SetLeft(block, x);
            Canvas.SetTop(block, y);
            canvas.Children.Add(block);
        }
        void W(double x1, double y1, double x2, double y2) => canvas.Children.Add(new Line { X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Stroke = ink, StrokeThickness = thick });
        void Dot(double x, double y)
        {
            var dot = new Ellipse { Width = 6, Height = 6, Fill = ink };
            Canvas.SetLeft(dot, x - 3);
            Canvas.SetTop(dot, y - 3);
            canvas.Children.Add(dot);
        }
        // Draws a box centred on (x, y), 16×50 when vertical or 50×16 when horizontal. A vertical
        // resistor therefore spans y−25 to y+25: Resistor(232, 198) occupies 173–223, exactly
        // where the wires on that line stop and restart.
        void Resistor(double x, double y, string label, string value, bool vertical)
        {
            var r = new Rectangle { Width = vertical ? 16 : 50, Height = vertical ? 50 : 16, Stroke = ink, StrokeThickness = thick, Fill = Brushes.White };
            Canvas.SetLeft(r, x - r.Width / 2);
            Canvas.SetTop(r, y - r.Height / 2);
            canvas.Children.Add(r);
            if (vertical) L($"{label} {value}", x + 12, y - 8, 10);
            else L($"{label} {value}", x - 25, y - 26, 10);
        }
        // Uses the same 50-px span as Resistor, with leads from ±25 down to ±5 and 26-px plates at
        // ±5. Either part fits into the same gap in a wire.
        void Capacitor(double x, double y, string label, string value, bool vertical)
        {
            if (vertical)
            {
                W(x, y - 25, x, y - 5); W(x - 13, y - 5, x + 13, y - 5); W(x - 13, y + 5, x + 13, y + 5); W(x, y + 5, x, y + 25);
                L($"{label} {value}", x + 16, y - 8, 10);
            }
            else
            {
                W(x - 25, y, x - 5, y); W(x - 5, y - 13, x - 5, y + 13); W(x + 5, y - 13, x + 5, y + 13); W(x + 5, y, x + 25, y);
                L($"{label} {value}", x - 25, y - 34, 10);
            }
        }
        // Draws the triangle from x−10 to x+8, the cathode bar at x+8, and leads out to x±28.
        // Diode(118, 137) therefore spans 90–146, which meets the wires ending at 90 and starting
        // at 146.
        void Diode(double x, double y, string label, string value)
        {
            W(x - 28, y, x - 10, y); W(x + 8, y, x + 28, y);
            var tri = new Polygon { Points = new PointCollection{new Point(x-10,y-10),new Point(x-10,y+10),new Point(x+8,y)}, Fill = ink, Stroke = ink, StrokeThickness=1};
            canvas.Children.Add(tri); W(x + 8, y - 10, x + 8, y + 10);
            L($"{label} {value}", x - 4, y - 31);
        }
        void Ground(double x, double y)
        {
            W(x - 12, y, x + 12, y); W(x - 8, y + 5, x + 8, y + 5); W(x - 4, y + 10, x + 4, y + 10);
        }
        L(stage + " — COMPONENT SCHEMATIC", 32, 12, 17);
        L("Prototype wiring reference • validate before physical construction", 32, 38, 11);
        if (stage == "AM DETECTOR")
        {
            L("455 kHz IF IN", 26, 95, 11); W(36,137,90,137);
            Diode(118,137,"D1","1N60"); W(146,137,232,137);
            Dot(232,137);
            W(232,137,330,137); Dot(330,137);
            W(330,137,393,137); Capacitor(418,137,"C2","1 µF",false); W(443,137,535,137); L("AUDIO OUT", 462,109,11);
            W(232,137,232,173); Resistor(232,198,"R1","47 kΩ",true); W(232,223,232,259); Ground(232,259);
            W(330,137,330,173); Capacitor(330,198,"C1","4.7 nF",true); W(330,223,330,259); Ground(330,259);
            L("Envelope: diode rectifies carrier; R1/C1 recover modulation.", 37,278,11);
            L("Audio output is AC-coupled through C2; shared ground.", 37,295,11);
        }
        else if (stage == "AUDIO AMPLIFIER")
        {
            L("AUDIO IN", 22,104,11); W(26,147,66,147); Capacitor(91,147,"C1","1 µF",false); W(116,147,182,147);
            var ic=new Rectangle{Width=140,Height=126,Stroke=ink,StrokeThickness=2,Fill=Brushes.White}; Canvas.SetLeft(ic,182);Canvas.SetTop(ic,91);canvas.Children.Add(ic);
            L("U1 LM386",218,112,14); L("3  +IN",187,139,11); L("2  -IN",187,179,11); L("6  VCC",256,139,11); L("5  OUT",256,179,11);
            W(154,182,182,182); W(154,182,154,231); Ground(154,231);
            W(322,132,359,132); W(359,132,359,81); L("+9 V",346,62,11);
            Dot(359,132); W(359,132,401,132); Capacitor(401,175,"C2","100 nF",true); W(401,132,401,150); W(401,200,401,239); Ground(401,239);
            W(322,179,352,179); W(352,179,418,179); Capacitor(443,179,"C3","220 µF",false); W(468,179,539,179); L("SPKR OUT",465,151,11);
            Dot(352,179); W(352,179,352,231); Resistor(352,256,"R1","10 Ω",true); W(352,281,352,287); Capacitor(352,307,"C5","47 nF",true); W(352,332,352,336);
            L("Pin 4 → GND; pin 7 bypass: C4 10 µF to GND",24,273,10);
            L("Pins 1 & 8 open (gain 20). Output capacitor polarity matters.",24,288,10);
            L("Zobel R1/C5 return to GND (diagram continuation below).",24,326,10);
        }
        else if (stage == "SPEAKER")
        {
            L("AUDIO AMP OUT", 25,105,11); W(38,154,216,154); L("J1 +",95,128,11);
            Dot(216,154); W(216,154,275,154); W(275,154,297,154);
            var spk=new Rectangle{Width=18,Height=52,Stroke=ink,StrokeThickness=1.8,Fill=Brushes.White}; Canvas.SetLeft(spk,297);Canvas.SetTop(spk,128);canvas.Children.Add(spk);
            W(315,128,350,105); W(315,180,350,203); W(350,105,350,203); L("LS1",375,130,15); L("8 Ω / ≥0.5 W",375,153,12);
            W(297,180,297,235); W(297,235,216,235); W(216,235,80,235); L("J1 − / AMP GND",40,245,11); Ground(80,235);
            L("Two-wire dynamic loudspeaker, not a powered amplifier.",40,280,11);
            L("Use AC-coupled amplifier output; never apply sustained DC.",40,298,11);
        }
        else
        {
            L("455 kHz IF IN",22,105,11); W(29,149,65,149); Capacitor(90,149,"C1","100 pF",false); W(115,149,194,149); Dot(194,149);
            // The ellipse is added first and then positioned through Children[^1], meaning the
            // element just appended.
            canvas.Children.Add(new Ellipse{Width=62,Height=62,Stroke=ink,StrokeThickness=1.8});Canvas.SetLeft(canvas.Children[^1],200);Canvas.SetTop(canvas.Children[^1],121);
            W(194,149,219,149);W(219,134,219,164);W(219,139,246,126);W(219,159,246,175);W(246,126,246,101);W(246,175,246,198);
            L("Q1 2N3904",263,142,11); W(246,198,246,215); Resistor(246,239,"RE","1 kΩ",true); W(246,264,246,277); Ground(246,277);
            L("VCC +12 V",366,67,11); W(391,84,391,100);
            // Appends four coil loops. The next two lines position them by index from the end: ^4
            // at top 102, then ^3, ^2 and ^1 at 117, 132 and 147. Adding any child between these
            // statements would shift which elements ^n refers to.
            for(int i=0;i<4;i++) canvas.Children.Add(new Ellipse{Width=14,Height=17,Stroke=ink,StrokeThickness=1.5});
            Canvas.SetLeft(canvas.Children[^4],384);Canvas.SetTop(canvas.Children[^4],102);
            for(int i=1;i<4;i++){Canvas.SetLeft(canvas.Children[^(4-i)],384);Canvas.SetTop(canvas.Children[^(4-i)],102+i*15);}
            W(391,162,391,178);W(391,178,246,178);Dot(246,178);L("T1 455 kHz",407,113,11);
            W(436,125,436,165);W(436,165,436,192);L("IF OUT",454,120,11);W(436,149,526,149);
            W(194,149,194,100); Resistor(194,78,"R1","47 kΩ",true); W(194,53,391,53);W(391,53,391,84);
            W(194,149,194,205); Resistor(194,229,"R2","10 kΩ",true); W(194,254,194,277); Ground(194,277);
            L("T1 tuned transformer tap/secondary requires selected part data.",30,301,11);
            L("Bias, transformer phasing and stability require validation.",30,320,11);
        }
        return canvas;
    }

    /// <summary>
    /// Looks up the list and notes with two switch expressions on the same string. Exact matches
    /// are "455 kHz IF", "AM DETECTOR", "AUDIO AMPLIFIER" and "RF TUNER". Every other stage, for
    /// example "SPEAKER", gets the speaker connector list and notes from the discard arm.
    /// </summary>
    private void ShowStagePartsList(string stage)
    {
        // Header row for the table. The rows below are padded with spaces, not tabs, so their
        // column alignment depends on the TextBlock's font.
        var shared = "REFERENCE      QUANTITY      PART / VALUE\n";
        var list = stage switch
        {
            "455 kHz IF" => "Q1                         1                 2N3904 NPN transistor\nT1                          1                 455 kHz tuned IF transformer (select/test)\nC1                         1                 100 pF NP0 coupling capacitor\nR1                         1                 47 kΩ bias resistor\nR2                         1                 10 kΩ bias resistor\nRE                         1                 1 kΩ emitter resistor\nVCC                       1                 12 V regulated supply\n",
            "AM DETECTOR" => "D1                         1                 1N60 germanium diode (candidate)\nR1                         1                 47 kΩ detector load\nC1                         1                 4.7 nF filter capacitor\nC2                         1                 1 µF audio coupling capacitor\n",
            "AUDIO AMPLIFIER" => "U1                         1                 LM386 audio amplifier IC\nC1                         1                 1 µF input coupling capacitor\nC2                         1                 100 nF supply bypass capacitor\nC3                         1                 220 µF output coupling capacitor\nC4                         1                 10 µF supply bypass capacitor\nR1                         1                 10 Ω output Zobel resistor\nC5                         1                 47 nF Zobel capacitor\nVCC                       1                 9 V regulated supply\n",
            "RF TUNER" => "C2                         1                 5 pF NP0 input coupling capacitor\nL1                          1                 250 µH RF inductor (measure inductance)\nC1                         1                 20–365 pF variable tuning capacitor (air-spaced)\nC3                         1                 5 pF NP0 output coupling capacitor\nRLOAD                  1                 1 MΩ scope input (measurement load)\nTP-IN / TP-OUT      2                 test points\nGND                       1                 common ground / shield\n",
            _ => "J1                          1                 2-wire speaker connector\nLS1                        1                 8 Ω speaker, 0.5 W minimum\n",
        };
        var notes = stage switch
        {
            "455 kHz IF" => "BUILD NOTES\nT1 must be a genuine 455 kHz tuned IF transformer. Winding, tap, turns, Q and impedance depend on the chosen part; do not substitute an unspecified toroid. Bias, tuning and loading require bench validation.",
            "AM DETECTOR" => "BUILD NOTES\nThe diode rectifies the AM envelope; R1/C1 set the envelope discharge. Check modulation bandwidth, polarity and load. Actual output depends on incoming IF amplitude and detector impedance.",
            "AUDIO AMPLIFIER" => "BUILD NOTES\nLM386 requires correct pin wiring, grounding and decoupling per manufacturer datasheet. Observe electrolytic polarity. Confirm gain, stability and speaker drive on the bench.",
            "RF TUNER" => "BUILD NOTES\nL1 and C1 form the parallel tank, f₀ = 1 / (2π√(L1·C1)). With 250 µH, about 35–365 pF covers roughly 0.53–1.7 MHz before stray capacitance. The 5 pF couplings keep the tank lightly loaded; coil Q, strays and loading require bench validation. Keep RF leads short and shield the tank.",
            _ => "BUILD NOTES\nSelect a speaker whose impedance and power rating suit the amplifier. Connect the return correctly. Avoid sustained DC or excessive power at the speaker terminals.",
        };
        // The dialog is owned by the main window and kept off the taskbar. MinWidth and MinHeight
        // stop resizing below 570×380.
        var window = new Window
        {
            Title = "MELDANIX RadioLab — " + stage + " PARTS LIST",
            Owner = this,
            Width = 650,
            Height = 480,
            MinWidth = 570,
            MinHeight = 380,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ShowInTaskbar = false,
            Background = Brushes.WhiteSmoke
        };
        var panel = new DockPanel { Margin = new Thickness(18) };
        var close = new Button { Content = "CLOSE", Padding = new Thickness(18, 6, 18, 6), HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
        // CLOSE is docked to the bottom before the ScrollViewer is added. A DockPanel fills its
        // remaining space with its last child by default, so this order lets the scrolling text
        // take the rest of the window.
        close.Click += (_, _) => window.Close(); DockPanel.SetDock(close, Dock.Bottom); panel.Children.Add(close);
        // Joins the title, header, parts rows, build notes and the closing disclaimer into one
        // wrapped block of text.
        var content = new TextBlock { FontSize = 14, Foreground = Brushes.Black, TextWrapping = TextWrapping.Wrap, Text = stage + " — PROTOTYPE PARTS LIST\n\n" + shared + list + "\n" + notes + "\n\nIMPORTANT: Proposed educational circuit only. Electrical topology and component selection have not been validated for physical construction." };
        panel.Children.Add(new ScrollViewer { Content = content, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
        window.Content = panel;
        window.ShowDialog();
    }
}
