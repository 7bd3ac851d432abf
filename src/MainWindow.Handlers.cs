/*
 * Handles the UI events of a WPF radio-receiver workbench through small nested helper objects that
 * hold references to MainWindow and to controls, and read or write its shared state. ProbeScope
 * works out illustrative input and output waveforms for a chosen stage from MainWindow's
 * connection flags and frequencies, and redraws two polylines when the probe changes, a slider
 * moves or a refresh runs. The three popup helpers follow one pattern: entering the target opens
 * the popup only if hover help is on, and leaving starts a delay timer whose tick closes it only
 * if the mouse is over neither the target nor the popup. Unloading a target removes its popup from
 * the shared scopeHelpPopups list. Toolbox helpers select and add modules on click and start a
 * copy drag once the mouse has moved far enough.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.Windows.Automation;
using System.Windows.Interop;

namespace RenneRen
{
    public partial class MainWindow : Window
    {
        private sealed partial class StageTest
        {
            /// <summary>
            /// Builds the status text in two parts: a fixed input/output description chosen by
            /// stage, then the matching MainWindow connection flag. Any stage name other than the
            /// three named cases, including an unexpected one, is described and checked as the
            /// speaker.
            /// </summary>
            internal void ShowStatus()
            {
                string background;
                switch (stage)
                {
                    case "455 kHz IF":
                        background = "Input: nominal 455 kHz IF from MIXER\nOutput: amplified, band-limited 455 kHz IF to detector";
                        break;
                    case "AM DETECTOR":
                        background = "Input: amplitude-modulated 455 kHz IF\nOutput: recovered baseband audio envelope";
                        break;
                    case "AUDIO AMPLIFIER":
                        background = "Input: low-level baseband audio\nOutput: speaker-drive audio signal";
                        break;
                    default:
                        background = "Input: amplified audio signal\nOutput: acoustic energy from 8 Ω speaker";
                        break;
                }

                var text = background;
                // The nested conditional repeats the switch's three names in the same order, so
                // the fallback here is also speakerConnected.
                status.Text = text +
                    "\n\nWorkbench demonstration: " + (stage == "455 kHz IF" ? (mainWindow.ifConnected ? "IF connection present" : "IF input not connected") : stage == "AM DETECTOR" ? (mainWindow.detectorConnected ? "Detector connection present" : "Detector input not connected") : stage == "AUDIO AMPLIFIER" ? (mainWindow.audioConnected ? "Audio connection present" : "Audio input not connected") : (mainWindow.speakerConnected ? "Speaker connection present" : "Speaker input not connected")) +
                    "\n\nValues are educational signal-flow indications, not measured voltages, gain or real circuit simulation.";
            }

            /// <summary>
            /// Measuring only rebuilds the text, so it shows the connection flags as they stand at
            /// click time.
            /// </summary>
            internal void Measure_Click(object _, RoutedEventArgs __)
            {
                ShowStatus();
            }
            internal void Close_Click(object _, RoutedEventArgs __)
            {
                window.Close();
            }
        }
        /// <summary>
        /// Holds the scope window's controls; current names the probe on screen and is empty until
        /// the first probe, which the refresh paths rely on.
        /// </summary>
        private sealed class ProbeScope
        {
            public MainWindow mainWindow;
            public StackPanel root;
            public Window window;
            public string current;
            /// <summary>
            /// Set from the input frequency the first time a probe draws, and cleared when the
            /// probe changes, so later redraws of the same probe keep the same horizontal scale.
            /// </summary>
            public double? timebaseReferenceHz;
            public Polyline trace;
            public TextBlock label;
            public Slider cycles;
            public Slider modulation;
            public TextBlock heading;
            public Polyline outTrace;
            public System.Windows.Threading.DispatcherTimer refreshTimer;
            internal void HoverHelpOn_Click(object _, RoutedEventArgs __)
            {
                mainWindow.scopeHelpEnabled = true;
            }
            internal void HoverHelpOff_Click(object _, RoutedEventArgs __)
            {
                mainWindow.scopeHelpEnabled = false;
                // Turning help off also closes every registered popup, so none is left open
                // without its mouse handlers being able to reopen it.
                foreach (var popup in mainWindow.scopeHelpPopups)
                    popup.IsOpen = false;
            }
            internal void Root_MouseLeftButtonDown(object _, MouseButtonEventArgs e)
            {
                // Dragging from oscilloscope controls or buttons must not move the window.
                for (DependencyObject? node = e.OriginalSource as DependencyObject; node != null; node = VisualTreeHelper.GetParent(node))
                {
                    // Walks up from the clicked element; a click inside a slider, its thumb or any
                    // button leaves the event to that control.
                    if (node is Slider || node is System.Windows.Controls.Primitives.Thumb || node is System.Windows.Controls.Primitives.ButtonBase)
                        return;
                    // Stops at the scope's root panel, since ancestors above it say nothing about
                    // the click.
                    if (ReferenceEquals(node, root)) break;
                }
                // DragMove throws InvalidOperationException when the left button is no longer
                // down; the click then simply does nothing.
                try { window.DragMove(); e.Handled = true; } catch (System.InvalidOperationException) { }
            }
            internal void Probe(string probe)
            {
                // Only a different probe resets the timebase and clears the trace; repeated calls
                // for the same probe redraw at the existing scale.
                if (current != probe)
                {
                    current = probe;
                    timebaseReferenceHz = null;
                    trace.Points.Clear();
                    label.Text = $"Measuring {probe}...";
                }
                // "ANTENNA INPUT" is shown as the RF TUNER stage, and "INPUT:" plus a name is
                // shown as that stage, so "INPUT:MIXER" becomes "MIXER".
                string sim = probe == "ANTENNA INPUT" ? "RF TUNER"
                    : probe.StartsWith("INPUT:", StringComparison.Ordinal) ? probe.Substring(6)
                    : probe;
                bool ant = mainWindow.antennaFrequencyMHz.HasValue;
                // Stages up to the mixer need a saved antenna frequency and every link before
                // them; later stages need only their own flag. The local oscillator always counts
                // as wired, and unknown names never do.
                bool wired = sim switch
                {
                    "ANTENNA" => ant,
                    "LOCAL OSCILLATOR" => true,
                    "RF TUNER" => ant && mainWindow.linkIsConnected,
                    "RF AMPLIFIER" => ant && mainWindow.linkIsConnected && mainWindow.amplifierConnected,
                    "MIXER" => mainWindow.mixerRfConnected && mainWindow.mixerLoConnected && mainWindow.amplifierConnected && mainWindow.linkIsConnected && ant,
                    "455 kHz IF" => mainWindow.ifConnected,
                    "AM DETECTOR" => mainWindow.detectorConnected,
                    "AUDIO AMPLIFIER" => mainWindow.audioConnected,
                    "SPEAKER" => mainWindow.speakerConnected,
                    _ => false,
                };
                // A missing antenna frequency falls back to 0.75 MHz. lam is the tuner response
                // and equals 1 when hz matches TunerResonanceMHz. At twice the resonance,
                // 12·(2 − 0.5) = 18 and lam = 1/√325 ≈ 0.055, so prf drops from 750 µV to about 42
                // µV.
                double hz = (mainWindow.antennaFrequencyMHz ?? .75) * 1e6,
                    lrc = hz / 1e6 / mainWindow.TunerResonanceMHz,
                    lam = 1d / Math.Sqrt(1.0 + Math.Pow(12.0 * (lrc - 1d / lrc), 2.0)),
                    prf = 750e-6 * lam,
                    inPeak = sim switch { "ANTENNA" => 1e-3, "RF TUNER" => 1e-3, "RF AMPLIFIER" => prf, "MIXER" => prf * 5d, "LOCAL OSCILLATOR" => 0d, "455 kHz IF" => 5e-4, "AM DETECTOR" => 3e-3, "AUDIO AMPLIFIER" => 7e-4, "SPEAKER" => 8e-3, _ => 0d, },
                    outPeak = sim switch { "ANTENNA" => 1e-3, "RF TUNER" => prf, "RF AMPLIFIER" => prf * 5d, "MIXER" => prf * 5d * .316, "LOCAL OSCILLATOR" => 1e-3, "455 kHz IF" => 3e-3, "AM DETECTOR" => 7e-4, "AUDIO AMPLIFIER" => 8e-3, "SPEAKER" => 8e-3, _ => 0d, };
                // An unwired stage draws flat traces, and its gain reads N/A because inPeak
                // becomes 0. Peaks are in volts: at resonance the RF amplifier goes from 750 µV to
                // 3.75 mV, and the mixer output is 3.75 mV × 0.316 ≈ 1.185 mV.
                if (!wired) { inPeak = 0; outPeak = 0; }
                // The mixer output is the absolute difference between LO and antenna frequency, so
                // an LO of 1.205 MHz with 0.75 MHz gives 455 kHz. IF stages use 455 kHz, audio
                // stages 1 kHz, and the rest use the antenna frequency.
                double lo = mainWindow.LoFrequencyHz, diffHz = Math.Abs(lo - hz),
                    inHz = sim switch { "455 kHz IF" or "AM DETECTOR" => 455e3, "AUDIO AMPLIFIER" or "SPEAKER" => 1000d, _ => hz },
                    outHz = sim switch { "MIXER" => diffHz, "455 kHz IF" => 455e3, "AM DETECTOR" or "AUDIO AMPLIFIER" or "SPEAKER" => 1e3, _ => hz };
                // The reference is fixed once per probe, so span in seconds is cycles divided by
                // it; 10 cycles at 455 kHz gives about 21.978 µs.
                if (!timebaseReferenceHz.HasValue) timebaseReferenceHz = inHz;
                // The modulation slider is read as a percentage; 50 becomes a depth of 0.5.
                double span = cycles.Value / timebaseReferenceHz.Value, depth = modulation.Value / 100d;
                heading.Text = sim + " — IN / OUT" + (wired ? "" : "  • NO SIGNAL");
                trace.Points.Clear(); outTrace.Points.Clear();
                // Draws 421 points, with x running from 0 to 420 across the span.
                for (int i = 0; i <= 420; i++)
                {
                    double time = span * i / 420d,
                        env = (1d + depth * Math.Sin(2 * Math.PI * 1e3 * time)) / (1d + depth),
                        cin = Math.Sin(2 * Math.PI * inHz * time) * (inHz == 1e3 ? 1d : env),
                        cout = Math.Sin(2 * Math.PI * outHz * time) * (outHz == 1e3 ? 1d : env);
                    // Input is centred at y = 65 and output at y = 195, with 5 mV peak mapped to
                    // 48 pixels; 3 mV gives 28.8 pixels.
                    trace.Points.Add(new Point(i, 65 - 48 * inPeak / 5e-3 * cin));
                    outTrace.Points.Add(new Point(i, 195 - 48 * outPeak / 5e-3 * cout));
                }
                // Ratio of output to input peak; the IF stage's 0.5 mV in and 3 mV out reads "6×".
                string gain = inPeak > 0 ? $"{outPeak / inPeak:0.##}×" : "N/A";
                label.Text = $"CH1 INPUT    {inHz / 1e3:0.###} kHz  |  {inPeak * 1e3:0.###} mV peak\n"
                    + $"CH2 OUTPUT   {outHz / 1e3:0.###} kHz  |  {outPeak * 1e3:0.###} mV peak\n"
                    + $"Gain/attenuation: {gain}   AM: {depth:P0}\n"
                    + $"Span: {span * 1e6:0.###} µs   Reference: ±5 mV / trace"
                    + (sim == "MIXER" ? $"\nLO: {lo / 1e3:0.###} kHz  |  sum: {(lo + hz) / 1e3:0.###} kHz  |  difference: {diffHz / 1e3:0.###} kHz" : "");
            }

            /// <summary>
            /// Refresh and both slider handlers redraw only after a probe has been chosen, because
            /// Probe needs a stage name and a timebase.
            /// </summary>
            internal void Refresh()
            {
                if (current.Length > 0)
                    Probe(current);
            }
            internal void Cycles_ValueChanged(object _, RoutedPropertyChangedEventArgs<double> __)
            {
                if (current.Length > 0)
                    Probe(current);
            }
            internal void Modulation_ValueChanged(object _, RoutedPropertyChangedEventArgs<double> __)
            {
                if (current.Length > 0)
                    Probe(current);
            }
            /// <summary>
            /// Sets MainWindow's three probe-scope fields back to null.
            /// </summary>
            internal void ClearScopeReferences(object? _, EventArgs __)
            {
                mainWindow.probeScopeWindow = null;
                mainWindow.probeScopeUpdate = null;
                mainWindow.probeScopeRefresh = null;
            }
            /// <summary>
            /// Each timer tick goes back through MainWindow rather than calling Probe directly.
            /// </summary>
            internal void RefreshTimer_Tick(object? _, EventArgs __)
            {
                mainWindow.RefreshScopeSignal();
            }
            internal void StopRefreshTimer(object? _, EventArgs __)
            {
                refreshTimer.Stop();
            }
        }
        /// <summary>
        /// Hovering shows the module's Function text and, with auto-speak checked, stops any speech
        /// before speaking it. Clicking adds a board only if the module is not on the bench yet, so
        /// duplicates are not added.
        /// </summary>
        private sealed class ToolboxEntry
        {
            public Module module;
            public MainWindow mainWindow;
            internal void Button_MouseEnter(object _, MouseEventArgs __)
            {
                mainWindow.InstructorText.Text = module.Function;
                if (mainWindow.AutoSpeak.IsChecked == true)
                {
                    SpeechController.StopAll();
                    mainWindow.Speak(module.Function);
                }
            }
            internal void Button_Click(object o, RoutedEventArgs _)
            {
                if (!mainWindow.HasBoardOnBench(module))
                    mainWindow.AddBoard(module);
            }
        }
        private sealed class ToolboxDrag
        {
            public Button button;
            public ToolboxEntry entry;
            /// <summary>
            /// Press stores this button and the start point in MainWindow's shared fields and
            /// selects the module; a later move uses these to decide whether to drag.
            /// </summary>
            internal void Button_PreviewMouseLeftButtonDown(object _, MouseButtonEventArgs e)
            {
                entry.mainWindow.pendingToolboxButton = button;
                entry.mainWindow.toolboxDragStart = e.GetPosition(button);
                entry.mainWindow.Select(entry.module);
            }

            internal void Button_PreviewMouseMove(object _, MouseEventArgs e)
            {
                // Moves are ignored unless this same button's press is still pending and the left
                // button is held.
                if (!ReferenceEquals(entry.mainWindow.pendingToolboxButton, button) || e.LeftButton != MouseButtonState.Pressed) return;
                Point d = e.GetPosition(button);
                // Returns only while both axes are under the system drag distance; passing either
                // threshold starts the drag.
                if (Math.Abs(d.X - entry.mainWindow.toolboxDragStart.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(d.Y - entry.mainWindow.toolboxDragStart.Y) < SystemParameters.MinimumVerticalDragDistance) return;
                // Clearing the pending button first stops later moves from starting a second drag.
                entry.mainWindow.pendingToolboxButton = null;
                // The drop target has to accept the same "RenneRen.Module" format string.
                DragDrop.DoDragDrop(button, new DataObject("RenneRen.Module", entry.module), DragDropEffects.Copy);
            }

        }
        /// <summary>
        /// The close delay gives the mouse time to cross from the target into the popup without it
        /// closing.
        /// </summary>
        private sealed class SignalPopup
        {
            public DispatcherTimer closeDelay;
            public FrameworkElement target;
            public Popup popup;
            public MainWindow mainWindow;
            internal void CloseDelay_Tick(object? _, EventArgs __)
            {
                closeDelay.Stop();
                // Closes only when the mouse is over neither the target nor the popup content;
                // otherwise it stays open until the next leave restarts the delay.
                if (!target.IsMouseOver && popup.Child?.IsMouseOver != true) popup.IsOpen = false;
            }

            /// <summary>
            /// Stopping before starting restarts the countdown from full length instead of keeping
            /// a partly elapsed one.
            /// </summary>
            internal void RestartCloseDelay()
            {
                closeDelay.Stop();
                closeDelay.Start();
            }
            internal void Target_MouseEnter(object _, MouseEventArgs __)
            {
                closeDelay.Stop();
                // The delay is always cancelled, but the popup opens only while hover help is
                // enabled.
                if (mainWindow.scopeHelpEnabled) popup.IsOpen = true;
            }
            internal void Target_MouseLeave(object _, MouseEventArgs __)
            {
                RestartCloseDelay();
            }
            internal void Popup_MouseEnter(object? _, MouseEventArgs __)
            {
                closeDelay.Stop();
            }
            internal void Popup_MouseLeave(object _, MouseEventArgs __)
            {
                RestartCloseDelay();
            }
            internal void Target_Unloaded(object _, RoutedEventArgs __)
            {
                closeDelay.Stop();
                popup.IsOpen = false;
                // Removing the popup from the shared list keeps the help-off handler from touching
                // popups of unloaded targets.
                mainWindow.scopeHelpPopups.Remove(popup);
            }
        }
        /// <summary>
        /// Same open and close-delay pattern as SignalPopup, but the frequency label is rebuilt on
        /// every hover, so it shows the value saved at that moment.
        /// </summary>
        private sealed class AntennaInputPopup
        {
            public DispatcherTimer delay;
            public FrameworkElement target;
            public Popup popup;
            public TextBlock freqLabel;
            public MainWindow mainWindow;
            internal void Delay_Tick(object? _, EventArgs __)
            {
                delay.Stop();
                if (!target.IsMouseOver && popup.Child?.IsMouseOver != true) popup.IsOpen = false;
            }

            internal void RestartDelay()
            {
                delay.Stop();
                delay.Start();
            }
            internal void Target_MouseEnter(object _, MouseEventArgs __)
            {
                delay.Stop();
                // Shows up to six decimal places in MHz, or a fixed notice when no antenna
                // frequency is saved.
                freqLabel.Text = mainWindow.antennaFrequencyMHz is double hz ? $"STUDENT-SELECTED FREQUENCY: {hz:0.######} MHz" : "NO ANTENNA FREQUENCY SAVED";
                if (mainWindow.scopeHelpEnabled) popup.IsOpen = true;
            }
            internal void Target_MouseLeave(object _, MouseEventArgs __)
            {
                RestartDelay();
            }
            internal void Popup_MouseEnter(object? _, MouseEventArgs __)
            {
                delay.Stop();
            }
            internal void Popup_MouseLeave(object _, MouseEventArgs __)
            {
                RestartDelay();
            }
            internal void Target_Unloaded(object _, RoutedEventArgs __)
            {
                delay.Stop();
                popup.IsOpen = false;
                mainWindow.scopeHelpPopups.Remove(popup);
            }
        }
        /// <summary>
        /// Same hover pattern, with status text rebuilt on each hover from whether the stage's
        /// input is connected.
        /// </summary>
        private sealed class StageInputPopup
        {
            public string stage;
            public MainWindow mainWindow;
            public DispatcherTimer delay;
            public FrameworkElement target;
            public Popup popup;
            public TextBlock status;
            /// <summary>
            /// Maps each stage to the flag for its input side; MIXER checks only its RF input, and
            /// any other name, such as RF TUNER, falls back to linkIsConnected.
            /// </summary>
            internal bool IsInputConnected()
            {
                switch (stage)
                {
                    case "RF AMPLIFIER":
                        return mainWindow.amplifierConnected;
                    case "MIXER":
                        return mainWindow.mixerRfConnected;
                    case "455 kHz IF":
                        return mainWindow.ifConnected;
                    case "AM DETECTOR":
                        return mainWindow.detectorConnected;
                    case "AUDIO AMPLIFIER":
                        return mainWindow.audioConnected;
                    case "SPEAKER":
                        return mainWindow.speakerConnected;
                    default:
                        return mainWindow.linkIsConnected;
                }
            }
            internal void Delay_Tick(object? _, EventArgs __)
            {
                delay.Stop();
                if (!target.IsMouseOver && popup.Child?.IsMouseOver != true) popup.IsOpen = false;
            }

            internal void RestartDelay()
            {
                delay.Stop();
                delay.Start();
            }
            internal void Target_MouseEnter(object _, MouseEventArgs __)
            {
                delay.Stop();
                status.Text = IsInputConnected() ? "CONNECTED — incoming waveform is an illustrative estimate, not a measurement." : "DISCONNECTED — no actual input signal. The trace below is an illustrative reference only.";
                if (mainWindow.scopeHelpEnabled) popup.IsOpen = true;
            }
            internal void Target_MouseLeave(object _, MouseEventArgs __)
            {
                RestartDelay();
            }
            internal void Popup_MouseEnter(object? _, MouseEventArgs __)
            {
                delay.Stop();
            }
            internal void Popup_MouseLeave(object _, MouseEventArgs __)
            {
                RestartDelay();
            }
            internal void Target_Unloaded(object _, RoutedEventArgs __)
            {
                delay.Stop();
                popup.IsOpen = false;
                mainWindow.scopeHelpPopups.Remove(popup);
            }
        }
        private struct AntennaControls
        {
            public Canvas canvas;
            public SolidColorBrush ink;
        }
        private struct CircuitControls
        {
            public Canvas Canvas;
        }
        private struct AudioNodeControls
        {
            public Canvas canvas;
        }
        private struct DiodeDesignControls
        {
            public Canvas canvas;
        }
        private struct ReceiverIndividualControls
        {
            public SolidColorBrush ink;
            public Canvas canvas;
        }
    }
}
