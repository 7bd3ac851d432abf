/*
 * Builds one workbench board for a module and places it on the Workbench canvas. AddBoard picks
 * the size, styling and face drawing from the module's name, layers any per-stage overlays, action
 * buttons and cable jacks on top, then wires mouse handlers for selecting, dragging, rotating and
 * opening the tutorial. Cables are made in two clicks that share the cableStart field: an OUT jack
 * stores its board there and shows cablePreview, and a later IN jack click checks that stored
 * source against the one stage that may feed it. A matched IN click records the source and target
 * boards, clears cableStart, sets a per-link connected flag, and refreshes that link and the
 * station check.
 */
using System;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace RenneRen;

public partial class MainWindow : Window
{
    /// <summary>
    /// Creates the board for module m and adds it to Workbench, centred on location when given,
    /// otherwise at the next slot of a three-column grid. Each board's Tag holds its Module, which
    /// the jack handlers read back from cableStart to tell which stage a pending cable came from.
    /// </summary>
    private void AddBoard(Module m, Point? location = null)
    {
        // Eight named stages get a 590 by 355 board, ANTENNA gets 260 by 260, and any other module
        // gets 137.7 by 83.7. The default green gradient and heavy shadow are overwritten below
        // for most named stages.
        var board = new Border
        {
            Width = m.Name is "RF TUNER" or "RF AMPLIFIER" or "MIXER" or "LOCAL OSCILLATOR" or "455 kHz IF" or "AM DETECTOR" or "AUDIO AMPLIFIER" or "SPEAKER" ? 590.0 : (m.Name == "ANTENNA" ? 260.0 : 137.7), Height = m.Name is "RF TUNER" or "RF AMPLIFIER" or "MIXER" or "LOCAL OSCILLATOR" or "455 kHz IF" or "AM DETECTOR" or "AUDIO AMPLIFIER" or "SPEAKER" ? 355.0 : (m.Name == "ANTENNA" ? 260.0 : 83.7), CornerRadius = new CornerRadius(5.25),
            BorderThickness = new Thickness(2.25),
            BorderBrush = new LinearGradientBrush(Colors.LightGoldenrodYellow, Colors.DarkGoldenrod, 90),
            Background = new LinearGradientBrush((Color)ColorConverter.ConvertFromString("#27825D"), (Color)ColorConverter.ConvertFromString("#0A382C"), 110) { Opacity = .9 },
            Effect = new DropShadowEffect { Color = Colors.Black, BlurRadius = 22, ShadowDepth = 10, Opacity = .85 },
            Tag = m
        };
        // MIXER is not in this list, so it keeps the green gradient and deep shadow, while the
        // other seven stages switch to a light panel with a softer shadow.
        if (m.Name is "RF TUNER" or "RF AMPLIFIER" or "LOCAL OSCILLATOR" or "455 kHz IF" or "AM DETECTOR" or "AUDIO AMPLIFIER" or "SPEAKER")
        {
            board.Background = Brushes.WhiteSmoke;
            board.BorderBrush = Brushes.DimGray;
            board.Effect = new DropShadowEffect { Color = Colors.Black, BlurRadius = 8, ShadowDepth = 3, Opacity = .5 };
        }
        if (m.Name == "ANTENNA")
        {
            board.ToolTip = "Select VFO, then use the workbench Zoom + / - controls to resize this module independently.";
        }
        // ANTENNA keeps the gold border and deep shadow but swaps the green fill for a darker
        // blue-grey gradient.
        if (m.Name == "ANTENNA")
        {
            board.Background = new LinearGradientBrush((Color)ColorConverter.ConvertFromString("#344B56"), (Color)ColorConverter.ConvertFromString("#15252C"), 90) { Opacity = .9 };
        }
        // Grid c holds the drawn face and is later scaled by a Viewbox. The frame, lines, rivets
        // and tube row built next survive only for modules without a named face, because each
        // named branch below calls Clear before adding its own face.
        var c = new Grid();
        c.Children.Add(new Border { Margin = new Thickness(5), BorderBrush = new SolidColorBrush(Color.FromArgb(120, 230, 190, 95)), BorderThickness = new Thickness(1), CornerRadius = new CornerRadius(3), IsHitTestVisible = false });
        // Nine decorative traces that grow by 7 units and step down by 10: i = 0 gives width 110
        // at top 20, and i = 8 gives width 166 at top 100.
        for (int i = 0; i < 9; i++)
        {
            var line = new Rectangle { Height = 1.5, Fill = new SolidColorBrush(Color.FromArgb(110, 230, 185, 90)), HorizontalAlignment = HorizontalAlignment.Left, Width = 110 + i * 7, Margin = new Thickness(9, 20 + i * 10, 0, 0), VerticalAlignment = VerticalAlignment.Top, IsHitTestVisible = false };
            c.Children.Add(line);
        }
        // Rivets at the four corners of a 184 by 103 layout area. They do not take mouse hits, so
        // clicks reach the board.
        foreach (var p in new[] { new Point(8, 8), new Point(184, 8), new Point(8, 103), new Point(184, 103) })
        {
            var rivet = new Ellipse { Width = 11, Height = 11, Fill = new RadialGradientBrush(Colors.WhiteSmoke, Colors.DimGray), Stroke = Brushes.Black, StrokeThickness = 1, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(p.X, p.Y, 0, 0), IsHitTestVisible = false };
            c.Children.Add(rivet);
        }
        var face = new StackPanel { Margin = new Thickness(16, 9, 8, 0), IsHitTestVisible = false };
        var tubes = new StackPanel { Orientation = Orientation.Horizontal, Height = 33 };
        // Six tubes cycle through three styles by i % 3. i = 0 and 3 are 23 by 29, i = 1 and 4 are
        // 13 by 21 with round tops, and i = 2 and 5 are 18 by 25.
        for (int i = 0; i < 6; i++)
        {
            var tube = new Border
            {
                Width = i % 3 == 0 ? 23 : (i % 3 == 1 ? 13 : 18),
                Height = i % 3 == 0 ? 29 : (i % 3 == 1 ? 21 : 25),
                Margin = new Thickness(0, 0, 6, 0),
                VerticalAlignment = VerticalAlignment.Bottom,
                Background = new LinearGradientBrush((Color)ColorConverter.ConvertFromString(i % 3 == 0 ? "#657D82" : (i % 3 == 1 ? "#D2A75B" : "#252E33")), (Color)ColorConverter.ConvertFromString(i % 3 == 0 ? "#1C3036" : (i % 3 == 1 ? "#6C4C24" : "#070B0C")), 30),
                BorderBrush = Brushes.Silver,
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(i % 3 == 1 ? 7 : 2),
                Effect = new DropShadowEffect { BlurRadius = 5, ShadowDepth = 4, Opacity = .75 }
            };
            tubes.Children.Add(tube);
        }
        face.Children.Add(tubes);
        // Each named module replaces the whole generic face with its own drawing. Only the final
        // else keeps the generic decoration and adds the tube face.
        if (m.Name == "ANTENNA")
        {
            c.Children.Clear();
            c.Children.Add(CreateAntennaVfoFace());
        }
        else if (m.Name == "RF TUNER")
        {
            c.Children.Clear();
            c.Children.Add(CreateRfTunerComponents());
        }
        else if (m.Name == "RF AMPLIFIER")
        {
            c.Children.Clear();
            c.Children.Add(CreateAmplifierComponents());
        }
        else if (m.Name == "MIXER")
        {
            c.Children.Clear();
            c.Children.Add(CreateMixerComponents());
        }
        else if (m.Name == "LOCAL OSCILLATOR")
        {
            c.Children.Clear();
            c.Children.Add(CreateOscillatorComponents());
        }
        else if (m.Name == "455 kHz IF")
        {
            c.Children.Clear();
            c.Children.Add(CreateStageSchematic("455 kHz IF"));
        }
        else if (m.Name == "AM DETECTOR")
        {
            c.Children.Clear();
            c.Children.Add(CreateStageSchematic("AM DETECTOR"));
        }
        else if (m.Name == "AUDIO AMPLIFIER")
        {
            c.Children.Clear();
            c.Children.Add(CreateStageSchematic("AUDIO AMPLIFIER"));
        }
        else if (m.Name == "SPEAKER")
        {
            c.Children.Clear();
            c.Children.Add(CreateStageSchematic("SPEAKER"));
        }
        else
        {
            c.Children.Add(face);
        }
        // The Uniform Viewbox scales whatever face c holds into the content area while keeping its
        // aspect ratio. Stages get 580 by 345, ANTENNA 250 by 250, and others 177.6 by 105.6.
        var view = new Viewbox { Width = (m.Name == "RF TUNER" || m.Name == "RF AMPLIFIER" || m.Name == "MIXER" || m.Name == "LOCAL OSCILLATOR" || m.Name == "455 kHz IF" || m.Name == "AM DETECTOR" || m.Name == "AUDIO AMPLIFIER" || m.Name == "SPEAKER" ? 580.0 : (m.Name == "ANTENNA" ? 250.0 : 177.6)), Height = (m.Name is "RF TUNER" or "RF AMPLIFIER" or "MIXER" or "LOCAL OSCILLATOR" or "455 kHz IF" or "AM DETECTOR" or "AUDIO AMPLIFIER" or "SPEAKER" ? 345.0 : (m.Name == "ANTENNA" ? 250.0 : 105.6)), Stretch = Stretch.Uniform, Child = c };
        // boardContent has the same size as the Viewbox, so overlay canvases laid out in 580 by
        // 345 units line up with the scaled face. ClipToBounds is off so child elements that
        // extend past its edges stay visible.
        var boardContent = new Grid { Width = (m.Name == "RF TUNER" || m.Name == "RF AMPLIFIER" || m.Name == "MIXER" || m.Name == "LOCAL OSCILLATOR" || m.Name == "455 kHz IF" || m.Name == "AM DETECTOR" || m.Name == "AUDIO AMPLIFIER" || m.Name == "SPEAKER" ? 580.0 : (m.Name == "ANTENNA" ? 250.0 : 177.6)), Height = (m.Name is "RF TUNER" or "RF AMPLIFIER" or "MIXER" or "LOCAL OSCILLATOR" or "455 kHz IF" or "AM DETECTOR" or "AUDIO AMPLIFIER" or "SPEAKER" ? 345.0 : (m.Name == "ANTENNA" ? 250.0 : 105.6)), ClipToBounds = false };
        boardContent.Children.Add(view);
        if (m.Name == "RF TUNER")
        {
            // The RF TUNER's C1 control sits on its own canvas above the Viewbox. Its Transparent
            // background makes the whole 580 by 345 plane take mouse hits, unlike the null
            // background used for the local oscillator plane.
            var c1Control = CreateRfTunerC1Control();
            var c1Plane = new Canvas { Width = 580, Height = 345, IsHitTestVisible = true, Background = Brushes.Transparent };
            Canvas.SetLeft(c1Control, 300);
            Canvas.SetTop(c1Control, 145);
            c1Plane.Children.Add(c1Control);
            boardContent.Children.Add(c1Plane);
        }
        if (m.Name == "LOCAL OSCILLATOR")
        {
            // With a null Background, only the capacitor control on this canvas takes mouse hits.
            // Clicks elsewhere pass through to the board beneath.
            var cPlane = new Canvas { Width = 580, Height = 345, Background = null };
            var loControl = CreateLoCapControl();
            Canvas.SetLeft(loControl, 286);
            Canvas.SetTop(loControl, 132);
            cPlane.Children.Add(loControl);
            boardContent.Children.Add(cPlane);
        }
        if (m.Name is "RF TUNER" or "RF AMPLIFIER" or "MIXER" or "LOCAL OSCILLATOR" or "455 kHz IF" or "AM DETECTOR" or "AUDIO AMPLIFIER" or "SPEAKER")
        {
            // The PARTS LIST and TEST I/P–O/P buttons sit at the bottom right of each of the eight
            // named stages.
            var actions = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom, Margin = new Thickness(0, 0, 16, 9) };
            var partsButton = new Button { Content = "PARTS LIST", FontSize = 12, Padding = new Thickness(12, 5, 12, 5), Margin = new Thickness(4, 0, 5, 0), Cursor = Cursors.Hand };
            var viewButton = new Button { Content = "TEST I/P–O/P", FontSize = 12, Padding = new Thickness(12, 5, 12, 5), Cursor = Cursors.Hand };
            partsButton.Click += (_, e) =>
            {
                // Marking the routed Click as handled keeps it from bubbling to ancestor elements.
                e.Handled = true;
                if (m.Name == "455 kHz IF") ShowStagePartsList("455 kHz IF");
                else if (m.Name == "AM DETECTOR") ShowStagePartsList("AM DETECTOR");
                else if (m.Name == "AUDIO AMPLIFIER") ShowStagePartsList("AUDIO AMPLIFIER");
                else if (m.Name == "SPEAKER") ShowStagePartsList("SPEAKER");
                else if (m.Name == "LOCAL OSCILLATOR") ShowLoPartsList();
                else if (m.Name == "MIXER") ShowMixerPartsList();
                else if (m.Name == "RF AMPLIFIER") ShowRfAmplifierPartsList();
                else ShowRfTunerPartsList();
            };
            viewButton.Click += (_, e) =>
            {
                e.Handled = true;
                // Same name dispatch as the parts list, with RF TUNER again falling through to the
                // last branch.
                if (m.Name == "455 kHz IF") ShowStageTest("455 kHz IF");
                else if (m.Name == "AM DETECTOR") ShowStageTest("AM DETECTOR");
                else if (m.Name == "AUDIO AMPLIFIER") ShowStageTest("AUDIO AMPLIFIER");
                else if (m.Name == "SPEAKER") ShowStageTest("SPEAKER");
                else if (m.Name == "LOCAL OSCILLATOR") ShowLoTest();
                else if (m.Name == "MIXER") ShowMixerTest();
                else if (m.Name == "RF AMPLIFIER") ShowRfAmplifierTest();
                else ShowRfTunerTest();
            };
            actions.Children.Add(partsButton);
            actions.Children.Add(viewButton);
            boardContent.Children.Add(actions);
        }

        if (m.Name == "MIXER")
        {
            // The MIXER gets two dedicated left-side inputs, RF at the top and LO at the bottom,
            // in place of the generic IN jack. Each one accepts only a cable started from its
            // matching source stage.
            boardContent.Children.Add(MakeJack("RF", HorizontalAlignment.Left, () =>
            {
                // If there is no pending cable, or it started from any board other than the RF
                // AMPLIFIER, the click does nothing and cableStart stays set, so the user can
                // still finish the cable on the correct jack.
                if (cableStart is not Border b || b.Tag is not Module srcMod || srcMod.Name != "RF AMPLIFIER") return;
                mixerRfSource = cableStart; mixerRfTarget = board; cableStart = null; cablePreview.Visibility = Visibility.Hidden;
                // The connected flag makes the announcement play only on the first connection.
                // Reconnecting later just updates the stored boards and the link drawing.
                if (!mixerRfConnected)
                {
                    mixerRfConnected = true;
                    AnnounceStageConnection("CONNECTED. The RF Amplifier output feeds the Mixer's RF input. The selected radio station is ready for frequency conversion.");
                }
                PositionMixerLinks(); CheckStation();
            }, VerticalAlignment.Top));
            boardContent.Children.Add(MakeJack("LO", HorizontalAlignment.Left, () =>
            {
                // Same pattern as the RF jack, but it accepts only a cable from the LOCAL
                // OSCILLATOR and fills the mixerLo fields.
                if (cableStart is not Border b || b.Tag is not Module srcMod || srcMod.Name != "LOCAL OSCILLATOR") return;
                mixerLoSource = cableStart; mixerLoTarget = board; cableStart = null; cablePreview.Visibility = Visibility.Hidden;
                if (!mixerLoConnected)
                {
                    mixerLoConnected = true;
                    AnnounceStageConnection("CONNECTED. The Local Oscillator output feeds the Mixer's LO input. When both RF and LO are present, the mixer generates sum and difference frequency products. A following 455 kilohertz IF filter selects the desired difference component.");
                }
                PositionMixerLinks(); CheckStation();
            }, VerticalAlignment.Bottom));
        }
        // Every module with inputs except MIXER gets one centred IN jack. The handler tests each
        // allowed pair of target and source in turn, and the first match stores the link and
        // returns.
        if (m.Inputs.Length > 0 && m.Name != "MIXER") boardContent.Children.Add(MakeJack("IN", HorizontalAlignment.Left, () =>
        {
            // An IN click with no pending cable from a module board leaves everything unchanged.
            if (cableStart is not Border b || b.Tag is not Module srcMod) return;
            if (m.Name == "MIXER" && srcMod.Name == "RF AMPLIFIER")
            {
                mixerRfSource = cableStart; mixerRfTarget = board; cableStart = null; cablePreview.Visibility = Visibility.Hidden;
                if (!mixerRfConnected)
                {
                    mixerRfConnected = true;
                    AnnounceStageConnection("CONNECTED. The RF Amplifier output feeds the Mixer's RF input. The selected station signal is ready to combine with the local oscillator. Mixing produces sum and difference frequencies.");
                }
                PositionMixerLinks(); CheckStation(); return;
            }
            if (m.Name == "MIXER" && srcMod.Name == "LOCAL OSCILLATOR")
            {
                mixerLoSource = cableStart; mixerLoTarget = board; cableStart = null; cablePreview.Visibility = Visibility.Hidden;
                if (!mixerLoConnected)
                {
                    mixerLoConnected = true;
                    AnnounceStageConnection("CONNECTED. The Local Oscillator output feeds the Mixer's LO input. When both inputs are present, the mixer generates sum and difference frequency components. The following intermediate frequency filter selects the four hundred fifty-five kilohertz difference component.");
                }
                PositionMixerLinks(); CheckStation(); return;
            }
            // Each accepted pair follows the same order: record the source and target, clear
            // cableStart, hide the preview, announce once through the flag, then redraw that link
            // and call CheckStation.
            if (m.Name == "SPEAKER" && srcMod.Name == "AUDIO AMPLIFIER")
            {
                speakerSource = cableStart; speakerTarget = board; cableStart = null;
                cablePreview.Visibility = Visibility.Hidden;
                if (!speakerConnected)
                {
                    speakerConnected = true;
                    AnnounceStageConnection("CONNECTED. The Audio Amplifier output now drives the Speaker input. The input is an amplified audio-frequency voltage and current. Current in the voice coil interacts with the permanent magnet, moving the cone back and forth. The cone moves air and produces audible sound. This completes the AM receiver signal path.");
                }
                PositionSpeakerLink(); CheckStation(); return;
            }
            if (m.Name == "AUDIO AMPLIFIER" && srcMod.Name == "AM DETECTOR")
            {
                audioSource = cableStart; audioTarget = board; cableStart = null;
                cablePreview.Visibility = Visibility.Hidden;
                if (!audioConnected)
                {
                    audioConnected = true;
                    AnnounceStageConnection("CONNECTED. The AM Detector AUDIO OUT feeds the Audio Amplifier AUDIO IN. The input is recovered low-frequency audio, not the 455 kilohertz carrier. The amplifier raises the audio signal's voltage and available power, preserving its pitch, so the following speaker can produce audible sound.");
                }
                PositionAudioLink(); CheckStation(); return;
            }
            if (m.Name == "AM DETECTOR" && srcMod.Name == "455 kHz IF")
            {
                detectorSource = cableStart; detectorTarget = board; cableStart = null;
                cablePreview.Visibility = Visibility.Hidden;
                if (!detectorConnected)
                {
                    detectorConnected = true;
                    AnnounceStageConnection("CONNECTED. The 455 kilohertz IF amplifier output enters the AM Detector. The input is a high-frequency carrier whose amplitude follows the transmitted audio. The diode rectifies this signal, and an R C filter smooths the carrier pulses to recover the audio envelope. The detector audio output will feed the Audio Amplifier.");
                }
                PositionDetectorLink(); CheckStation(); return;
            }
            if (m.Name == "455 kHz IF" && srcMod.Name == "MIXER")
            {
                ifSource = cableStart; ifTarget = board; cableStart = null;
                cablePreview.Visibility = Visibility.Hidden;
                if (!ifConnected)
                {
                    ifConnected = true;
                    AnnounceStageConnection("CONNECTED. The Mixer output enters the 455 kilohertz IF stage. The IF filter selects the desired difference-frequency product and rejects unwanted mixer products. The IF amplifier increases the selected signal before AM detection.");
                }
                PositionIfLink(); CheckStation(); return;
            }
            if (m.Name == "RF AMPLIFIER" && srcMod.Name == "RF TUNER")
            {
                amplifierSource = cableStart; amplifierTarget = board; cableStart = null;
                cablePreview.Visibility = Visibility.Hidden;
                if (!amplifierConnected)
                {
                    amplifierConnected = true;
                    AnnounceStageConnection("CONNECTED. The RF Tuner output carries one selected radio-frequency signal into the RF Amplifier input. The tuner reduces unwanted station signals. The RF Amplifier increases the selected signal amplitude while keeping its frequency unchanged during normal linear operation.");
                }
                PositionAmplifierLink(); CheckStation(); return;
            }
            // The remaining valid link is ANTENNA into RF TUNER; any other pair returns and leaves
            // the cable pending. Unlike the other stages, this link sets cableIsExplicit and calls
            // SetCableState in place of the flag and announcement, and it does not call
            // CheckStation here.
            if (m.Name != "RF TUNER" || srcMod.Name != "ANTENNA") return;
            linkedAntenna = cableStart; linkedTuner = board; cableStart = null;
            cablePreview.Visibility = Visibility.Hidden; cableIsExplicit = true; SetCableState(true); PositionRfLink();
        }, VerticalAlignment.Center, m.Name == "RF TUNER" ? "ANTENNA INPUT" : "INPUT:" + m.Name));
        // The OUT jack starts a cable. Clicking it stores this board in cableStart, which the IN
        // handlers above read.
        if (m.Outputs.Length > 0) boardContent.Children.Add(MakeJack("OUT", HorizontalAlignment.Right, () =>
        {
            // SPEAKER and any unnamed module with outputs still show an OUT jack, but clicking it
            // returns before a cable is started.
            if (m.Name != "ANTENNA" && m.Name != "RF TUNER" && m.Name != "RF AMPLIFIER" && m.Name != "LOCAL OSCILLATOR" && m.Name != "MIXER" && m.Name != "455 kHz IF" && m.Name != "AM DETECTOR" && m.Name != "AUDIO AMPLIFIER") return;
            // The preview begins as a zero-length cable from the output point to itself.
            cableStart = board; cablePreview.Visibility = Visibility.Visible; cablePreview.Points = MakeCablePoints(OutputPoint(board), OutputPoint(board));
            // The instructor hint names the single IN jack that will accept a cable from this
            // source, matching the pairs checked in the IN handler.
            InstructorText.Text = m.Name == "ANTENNA" ? "Cable started: click RF Tuner IN (Esc to cancel)." : m.Name == "RF TUNER" ? "Cable started: click RF Amplifier IN (Esc to cancel)." : m.Name == "RF AMPLIFIER" ? "Cable started: click Mixer IN (Esc to cancel)." : m.Name == "LOCAL OSCILLATOR" ? "Cable started: click Mixer LO IN (Esc to cancel)." : m.Name == "MIXER" ? "Cable started: click 455 kHz IF IN (Esc to cancel)." : m.Name == "455 kHz IF" ? "Cable started: click AM Detector IN (Esc to cancel)." : m.Name == "AM DETECTOR" ? "Cable started: click Audio Amplifier IN (Esc to cancel)." : "Cable started: click Speaker IN (Esc to cancel).";
        }, VerticalAlignment.Center, m.Name));
        if (m.Name == "SPEAKER") AttachScrollableSignalPopup(board, "SPEAKER");
        // The Fill Viewbox stretches boardContent into the board's own size. Boards whose content
        // is larger, such as 177.6 by 105.6 content in a 137.7 by 83.7 board, are scaled down to
        // fit.
        board.Child = new Viewbox { Stretch = Stretch.Fill, Child = boardContent };
        // A right-button press rotates the board, and Handled stops the event from reaching the
        // workbench.
        board.PreviewMouseRightButtonDown += (_, e) => { RotateBoard(board); e.Handled = true; };
        // The board is selected on every press. On a double click, the drag capture from the first
        // click is released and the tutorial opens in place of a drag. Otherwise the handler
        // records the press point, resets boardMoved, and stores the pointer's offset from the
        // board's top-left corner so the board does not jump under the cursor. It then captures
        // the mouse so moves outside the board still reach it.
        board.MouseLeftButtonDown += (_, e) => { SelectWorkbenchBoard(board, m); if (e.ClickCount >= 2) { if (dragged == board) { board.ReleaseMouseCapture(); dragged = null; } OpenTutorial(m); e.Handled = true; return; } boardDownPoint = e.GetPosition(Workbench); boardMoved = false; dragged = board; var p = e.GetPosition(Workbench); dragOffset = new Point(p.X - Canvas.GetLeft(board), p.Y - Canvas.GetTop(board)); board.CaptureMouse(); e.Handled = true; };
        // Releasing the button ends a drag only if this board is the one being dragged.
        board.MouseLeftButtonUp += (_, _) => { if (dragged == board) { dragged.ReleaseMouseCapture(); dragged = null; } };
        Workbench.Children.Add(board);
        // Saves the board's size at creation, keyed by the board, as a fixed reference for later
        // resizing.
        originalBoardSizes[board] = new Size(board.Width, board.Height);
        // Without a location, boards fill rows of three. For example, placedCount 4 gives column 1
        // and row 1, so left is 245 and top is 175. With a location, the board is centred on the
        // point and clamped at 0; X = 100 on a 260-wide antenna gives -30, which becomes 0.
        Canvas.SetLeft(board, location is null ? 25 + (placedCount % 3) * 220 : Math.Max(0, location.Value.X - board.Width / 2));
        Canvas.SetTop(board, location is null ? 30 + (placedCount / 3) * 145 : Math.Max(0, location.Value.Y - board.Height / 2));
        placedCount++;
        // New boards have no ZIndex set here, so they stay at the default of 0. Raising the traces
        // and cables to 100 through 103 after each add keeps every link, wave and the cable
        // preview drawn above all boards, with the preview on top.
        Canvas.SetZIndex(rfTrace, 100);
        Canvas.SetZIndex(rfLabel, 102);
        foreach (var wave in rfWaves) Canvas.SetZIndex(wave, 101);
        Canvas.SetZIndex(flexibleCable, 100);
        Canvas.SetZIndex(cablePreview, 103);
        Canvas.SetZIndex(amplifierCable, 100);
        foreach (var wave in amplifierWaves) Canvas.SetZIndex(wave, 101);
        Canvas.SetZIndex(mixerRfWave, 101);
        Canvas.SetZIndex(mixerLoWave, 101);
        foreach (var wave in new[] { ifWave, detectorWave, audioWave, speakerWave }) Canvas.SetZIndex(wave, 101);
        // Refreshes the antenna-to-tuner link after the new board is added.
        UpdateRfConnection();
    }
}
