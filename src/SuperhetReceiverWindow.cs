/*
 * Builds a WPF window that presents a fixed set of superheterodyne receiver lessons, with a
 * searchable index on the left and the selected lesson's text, quiz and status line on the right.
 * The index's selection drives everything: Filter rebuilds the list and picks a lesson,
 * SelectionChanged calls Load, and Load fills the shared text controls and stores the lesson in
 * current. Navigate, Speak and ShowQuiz all read current and do nothing when a search has left no
 * lesson selected. Speech is stopped whenever the lesson changes, a quiz opens, the chapter
 * buttons leave this window or it closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RenneRen;

public sealed class SuperhetReceiverWindow : Window
{
    /// <summary>
    /// The lesson now on screen, or null only after a search matches nothing; the index handler
    /// compares against it to tell a real change from the list re-selecting the same item.
    /// </summary>
    private Lesson? current;
    private bool quizShown;
    private readonly Image componentImage = new();
    private readonly TextBlock imageCaption = new();
    private readonly ListBox index = new();
    private readonly TextBox search = new();
    private readonly TextBlock heading = new();
    private readonly TextBlock symbol = new();
    private readonly TextBlock body = new();
    private readonly TextBlock question = new();
    private readonly TextBlock feedback = new();
    private readonly TextBlock counter = new();
    private readonly StackPanel choices = new();
    /// <summary>
    /// One brush shared by the title lines, heading and lesson body so they keep the same text
    /// colour.
    /// </summary>
    private readonly Brush ink = new SolidColorBrush(Color.FromRgb(76, 48, 27));

    public SuperhetReceiverWindow()
    {
        Title = "MELDANIX Electronics Classroom — Chapter 7: Inside the Superheterodyne Receiver";
        Width = 1050; Height = 760; MinWidth = 750; MinHeight = 540;
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
        Background = new SolidColorBrush(Color.FromRgb(244, 230, 199));
        var root = new DockPanel { Margin = new Thickness(16) };
        Content = root;
        var title = new StackPanel { Margin = new Thickness(0, 0, 0, 12) };
        DockPanel.SetDock(title, Dock.Top);
        root.Children.Add(title);
        title.Children.Add(new TextBlock { Text = "MELDANIX RADIOLAB  •  MELDANIX ELECTRONICS CLASSROOM", FontSize = 21, FontWeight = FontWeights.Bold, Foreground = ink });
        title.Children.Add(new TextBlock { Text = "CHAPTER 7 — INSIDE THE SUPERHETERODYNE RECEIVER  |  Offline reference, spoken lessons and knowledge checks", FontSize = 12, Foreground = ink, Margin = new Thickness(0, 4, 0, 0) });

        // Docked to the bottom before the grid is added, so the grid added last fills the space
        // between the title and this button row.
        var controls = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
        DockPanel.SetDock(controls, Dock.Bottom);
        root.Children.Add(controls);
        // Navigate wraps at both ends, so PREVIOUS on the first lesson goes to the last one.
        controls.Children.Add(Btn("◀ PREVIOUS", () => Navigate(-1)));
        controls.Children.Add(Btn("▶ NEXT LESSON", () => Navigate(1)));
        // READ TO ME and REPEAT both call Speak, so each press starts the same narration again
        // from the lesson title.
        controls.Children.Add(Btn("READ TO ME", Speak));
        controls.Children.Add(Btn("■ STOP", () => SpeechController.Stop(this)));
        controls.Children.Add(Btn("REPEAT", Speak));
        controls.Children.Add(Btn("TEST MY KNOWLEDGE", ShowQuiz));
        // Speech is stopped before the next chapter window opens with the same Owner; closing this
        // window then also runs OnClosed, which stops speech again.
        controls.Children.Add(Btn("CHAPTER 8  ▶", () => { SpeechController.Stop(this); new TestEquipmentWindow { Owner = Owner }.Show(); Close(); }));
        controls.Children.Add(Btn("◀  CHAPTER 6", () => { SpeechController.Stop(this); new SignalsModulationWindow { Owner = Owner }.Show(); Close(); }));
        controls.Children.Add(Btn("CLOSE", Close));

        // Two columns: a fixed 245-pixel index column and a star column that takes all remaining
        // width for the lesson content.
        var body2 = new Grid();
        body2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(245) });
        body2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        root.Children.Add(body2);

        var left = new DockPanel { Margin = new Thickness(0, 0, 12, 0) };
        Grid.SetColumn(left, 0);
        body2.Children.Add(left);
        search.Margin = new Thickness(0, 0, 0, 8);
        search.FontSize = 15;
        search.ToolTip = "Search Chapter 7 topics";
        DockPanel.SetDock(search, Dock.Top);
        left.Children.Add(search);
        // Every edit to the search box, including the Clear in Navigate, re-runs Filter.
        search.TextChanged += (_, _) => Filter();
        index.FontSize = 14;
        index.Background = Brushes.BlanchedAlmond;
        // Selection also changes when Filter swaps ItemsSource or re-selects the current lesson;
        // the l != current test skips reloading in that case, so a narration or open quiz is not
        // cut off, and a null selection does not match the pattern.
        index.SelectionChanged += (_, _) => { if (index.SelectedItem is Lesson l && l != current) Load(l); };
        index.DisplayMemberPath = nameof(Lesson.Title);
        left.Children.Add(index);

        var right = new DockPanel();
        Grid.SetColumn(right, 1);
        body2.Children.Add(right);
        var header = new StackPanel { Margin = new Thickness(8, 0, 0, 8) };
        DockPanel.SetDock(header, Dock.Top);
        right.Children.Add(header);
        heading.FontSize = 25; heading.FontWeight = FontWeights.Bold; heading.Foreground = ink;
        header.Children.Add(heading);
        symbol.FontSize = 15; symbol.Foreground = Brushes.DarkGoldenrod;
        header.Children.Add(symbol);
        var scroll = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        right.Children.Add(scroll);
        // newStack only supplies the content panel's margins; everything inside the scroll viewer
        // is stacked here in order: body, question, choices, feedback, counter.
        var stack = newStack();
        scroll.Content = stack;
        body.FontSize = 15; body.Foreground = ink; body.TextWrapping = TextWrapping.Wrap; body.LineHeight = 24;
        var imagePanel = new StackPanel { Margin = new Thickness(0, 0, 0, 14) };
        componentImage.Height = 240; componentImage.Width = 470; componentImage.Stretch = Stretch.Uniform; componentImage.HorizontalAlignment = HorizontalAlignment.Left;
        imagePanel.Children.Add(componentImage);
        imageCaption.Foreground = Brushes.SaddleBrown; imageCaption.FontSize = 11; imageCaption.TextWrapping = TextWrapping.Wrap;
        imagePanel.Children.Add(imageCaption);
        stack.Children.Add(body);
        question.FontSize = 17; question.FontWeight = FontWeights.SemiBold; question.TextWrapping = TextWrapping.Wrap; question.Margin = new Thickness(0, 14, 0, 8);
        stack.Children.Add(question); stack.Children.Add(choices);
        feedback.FontSize = 14; feedback.TextWrapping = TextWrapping.Wrap; feedback.Margin = new Thickness(0, 10, 0, 8);
        stack.Children.Add(feedback);
        counter.FontSize = 12; counter.Foreground = Brushes.SaddleBrown; counter.Margin = new Thickness(0, 10, 0, 0);
        stack.Children.Add(counter);
        // Runs after every control is styled: with an empty search it lists all lessons and
        // selects index 0, which raises SelectionChanged and loads the first lesson when the
        // window opens.
        Filter();
    }

    private static StackPanel newStack() => new StackPanel { Margin = new Thickness(10, 4, 18, 12) };
    /// <summary>
    /// The click handler drops the sender and event arguments and just runs the given action, so
    /// any parameterless method or lambda can back a button.
    /// </summary>
    private static Button Btn(string label, Action action) { var b = new Button { Content = label, Margin = new Thickness(3, 8, 3, 3), Padding = new Thickness(8, 6, 8, 6), Background = Brushes.BurlyWood, Foreground = Brushes.Black, FontSize = 12 }; b.Click += (_, _) => action(); return b; }
    /// <summary>
    /// The trimmed term is matched case-insensitively against title, introduction, principles and
    /// radio use only, not the example, experiment, safety text or quiz. For "mixer" that leaves RF
    /// Amplifier, Local Oscillator and The Mixer; if the current lesson is among them it stays
    /// selected without reloading, otherwise the first match is loaded. With no matches the content
    /// area is replaced by a message and speech stops.
    /// </summary>
    private void Filter() { var term = search.Text.Trim(); var filtered = Lessons.Where(l => term.Length == 0 || (l.Title + " " + l.Introduction + " " + l.Principles + " " + l.RadioUse).Contains(term, StringComparison.OrdinalIgnoreCase)).ToList(); var selected = current; index.ItemsSource = filtered; if (selected != null && filtered.Contains(selected)) index.SelectedItem = selected; else if (filtered.Count > 0) index.SelectedIndex = 0; else { current = null; heading.Text = "No matching lessons"; body.Text = "Try another search term."; question.Text = ""; choices.Children.Clear(); symbol.Text = ""; counter.Text = ""; feedback.Text = ""; SpeechController.Stop(this); } }
    /// <summary>
    /// Resets the quiz area and clears the picture and caption, then lays the six lesson fields out
    /// under fixed headings separated by blank lines. The counter counts position in the full
    /// lesson list, not the filtered one: The Mixer shows "Lesson 5 of 13" even when it is the only
    /// search result.
    /// </summary>
    private void Load(Lesson lesson) { SpeechController.Stop(this); current = lesson; quizShown = false; heading.Text = lesson.Title; symbol.Text = "Key concept / unit: " + lesson.Symbol; componentImage.Source = null; imageCaption.Text = ""; body.Text = "WHAT IS IT?\n" + lesson.Introduction + "\n\nHOW IT WORKS\n" + lesson.Principles + "\n\nWHY IT IS NEEDED IN RADIO\n" + lesson.RadioUse + "\n\nWORKED EXAMPLE\n" + lesson.Example + "\n\nTRY IT YOURSELF\n" + lesson.Experiment + "\n\nSAFETY NOTE\n" + lesson.Safety; question.Text = ""; choices.Children.Clear(); feedback.Text = ""; counter.Text = "Lesson " + (Array.IndexOf(Lessons, lesson)+1) + " of " + Lessons.Length + "   •   Choose TEST MY KNOWLEDGE for a short check."; }
    /// <summary>
    /// The step is applied to the full list with wrap-around: from index 0 with step -1, (0 - 1 +
    /// 13) % 13 = 12 gives the last lesson. The search is cleared first so the target is in the
    /// index list before it is selected; setting SelectedItem then triggers Load, and
    /// ScrollIntoView keeps it visible.
    /// </summary>
    private void Navigate(int step) { if (current == null) return; var i = Array.IndexOf(Lessons, current); var lesson = Lessons[(i + step + Lessons.Length) % Lessons.Length]; search.Clear(); index.SelectedItem = lesson; index.ScrollIntoView(lesson); }
    /// <summary>
    /// The narration joins title, introduction, principles, radio use, example and experiment; the
    /// safety note and quiz question are not read.
    /// </summary>
    private void Speak() { if (current == null) return; SpeechController.Speak(this, current.Title + ". " + current.Introduction + " " + current.Principles + " Why it matters in a radio: " + current.RadioUse + " Example: " + current.Example + " Try this: " + current.Experiment); }
    /// <summary>
    /// Answers are split on '|' and labelled A, B, C from 'A' + n, and each button captures its own
    /// copy of n. Correct is a zero-based index into that split, so 0 marks the first option, A.
    /// The handler ignores clicks once another lesson is current. Each click only rewrites the
    /// feedback, so learners can try again. Only the question is spoken, not the choices.
    /// </summary>
    private void ShowQuiz() { if (current == null) return; SpeechController.Stop(this); quizShown = true; var lesson = current; question.Text = "MELDANIX CLASSROOM ASKS: " + lesson.Question; choices.Children.Clear(); feedback.Text = ""; var answers = lesson.Answers.Split('|'); for (int n = 0; n < answers.Length; n++) { int answer = n; var b = Btn(((char)('A' + n)) + ". " + answers[n], () => { if (current != lesson) return; if (answer == lesson.Correct) { feedback.Text = "✓ Correct! Well done. MELDANIX says: You understand this concept."; feedback.Foreground = Brushes.DarkGreen; } else { feedback.Text = "Not quite. Review the lesson, then try another answer."; feedback.Foreground = Brushes.DarkRed; } }); b.HorizontalAlignment = HorizontalAlignment.Left; choices.Children.Add(b); } SpeechController.Speak(this, lesson.Question); }

    /// <summary>
    /// Stops speech however the window closes: the CLOSE button, a chapter jump or the title bar.
    /// </summary>
    protected override void OnClosed(EventArgs e) { SpeechController.Stop(this); base.OnClosed(e); }

    /// <summary>
    /// Array order sets the PREVIOUS/NEXT order and the lesson numbers in the counter. Each entry's
    /// Answers string must split into enough options for its Correct index; in every entry here
    /// Correct is 0, so the right answer is always shown first as A.
    /// </summary>
    private static readonly Lesson[] Lessons =
    {
        new("Why Superheterodyne?","Why Superheterodyne?",
"A superheterodyne receiver converts different incoming RF stations to a common intermediate frequency.",
"A fixed IF permits stable selectivity and gain while the tuning system changes station.",
"RadioLab models a 455 kHz IF AM receiver.",
"A 1,000 kHz station with a 1,455 kHz LO produces a 455 kHz difference.",
"Draw a block diagram from antenna through speaker.",
"Use receive-only signal levels.",
"What is fixed as the receiver changes stations?","IF frequency|Incoming station frequency|LO frequency",0),
        new("Antenna Input and RF Tuner","Antenna Input and RF Tuner",
"The RF input network selects a region of radio frequencies.",
"Tuned LC circuits favor signals near resonance and attenuate distant stations.",
"The RF tuner reduces unwanted signals before amplification and mixing.",
"Changing capacitance changes resonant frequency f=1/(2π√LC).",
"Calculate whether increasing C raises or lowers tuning frequency.",
"Avoid direct connections to mains wiring.",
"Increasing tuning capacitance usually…","Lowers resonance|Raises resonance|Stops all RF",0),
        new("RF Amplifier","RF Amplifier",
"An RF amplifier raises weak incoming signal levels.",
"Gain, noise figure, linearity and overload behavior all matter.",
"Amplification before the mixer can improve sensitivity in some receiver designs.",
"A 10 dB power gain multiplies power by ten.",
"Compare an amplifier output for small and large input signals.",
"Keep experimental inputs within ratings.",
"RF gain should ideally preserve…","Signal waveform information|Only DC|Power-line hum",0),
        new("Local Oscillator","Local Oscillator",
"The local oscillator provides the frequency used for conversion.",
"With high-side injection, fLO=fRF+fIF; the LO must track the tuned RF station.",
"The mixer uses the LO to translate the selected station to 455 kHz.",
"For 600 kHz RF and 455 kHz IF, LO=1,055 kHz.",
"Compute high-side LO for 800, 1,000 and 1,400 kHz stations.",
"Use safe isolated signal sources.",
"High-side LO for 1,000 kHz RF and 455 kHz IF is…",
"1,455 kHz|545 kHz|455 kHz",0),
        new("The Mixer","The Mixer",
"A nonlinear mixer combines RF and LO to create sum and difference components.",
"A filter selects the desired difference or sum product as the IF.",
"The mixer converts station frequency without removing its modulation.",
"1,455 kHz minus 1,000 kHz equals 455 kHz.",
"Mark the sum and difference of two frequencies on a spectrum.",
"Never inject high RF power into signal ports.",
"A mixer creates which frequencies?","Sum and difference|Only DC|Only audio",0),
        new("Image Frequencies","Image Frequencies",
"An image signal is an unwanted RF frequency that converts to the same IF.",
"For high-side LO, the image is typically fRF+2fIF; RF preselection suppresses it.",
"The RF tuner helps keep an image station out of the 455 kHz IF.",
"For 1,000 kHz desired RF and 455 kHz IF, the image is 1,910 kHz.",
"Compute the image for a 900 kHz station.",
"Use simulated spectra for experiments.",
"For high-side injection, image separation from desired RF is…","2 × IF|IF / 2|Zero",0),
        new("455 kHz IF Filtering","455 kHz IF Filtering",
"An IF filter passes the desired translated station while rejecting nearby signals.",
"Its bandwidth must accommodate the AM sidebands needed for intelligible audio.",
"Fixed 455 kHz filters simplify consistent selectivity across the dial.",
"An AM IF passband might be several kilohertz wide around 455 kHz.",
"Sketch a passband and adjacent-channel rejection.",
"Use low-level test signals only.",
"The IF filter is centered near…","455 kHz|Audio 1 kHz|Mains 60 Hz",0),
        new("IF Amplifier and Gain","IF Amplifier and Gain",
"The IF amplifier increases the selected 455 kHz signal level.",
"Cascaded IF stages can provide gain and selectivity; overload can cause distortion.",
"The AM detector needs enough IF voltage to recover the envelope.",
"Two ideal 10 dB power-gain stages provide 20 dB total gain.",
"Add amplifier gains expressed in dB.",
"Avoid excessive signal levels.",
"Two cascaded 10 dB gain stages yield…","20 dB|100 dB|0 dB",0),
        new("Automatic Gain Control","Automatic Gain Control",
"AGC adjusts receiver gain as received signal strength changes.",
"A detected level controls RF or IF gain with attack and release timing.",
"AGC helps maintain comfortable audio levels between strong and weak stations.",
"A strong station can cause the AGC to reduce IF gain.",
"Sketch gain versus input signal level.",
"Keep listening levels comfortable.",
"AGC usually reduces gain for…","Strong signals|Only disconnected antennas|Every silent interval",0),
        new("AM Detector","AM Detector",
"An AM detector recovers the audio information from the IF envelope.",
"A diode and RC network can follow amplitude variation when correctly designed.",
"The detector produces baseband audio for the audio amplifier.",
"A 1 kHz AM tone becomes an approximately 1 kHz audio signal.",
"Sketch the IF envelope and recovered audio.",
"Use isolated low-voltage demonstrations.",
"The detector output is primarily…","Audio|RF at antenna frequency|LO signal",0),
        new("Audio Amplifier","Audio Amplifier",
"The audio amplifier increases recovered audio power.",
"Voltage and current gain allow a small detector output to drive a speaker load.",
"Without enough audio power, the loudspeaker is quiet.",
"A 0.1 V audio signal may be amplified to a larger speaker-drive signal.",
"Trace the audio path from detector to speaker.",
"Avoid high volume and speaker overload.",
"The audio amplifier operates mainly at…","Audio frequencies|Only 455 MHz|DC only",0),
        new("Loudspeaker and Sound","Loudspeaker and Sound",
"A loudspeaker converts varying electrical current into mechanical motion and sound.",
"A voice coil in a magnetic field moves the cone, creating air-pressure waves.",
"The final receiver stage makes recovered AM audio audible.",
"A 1 kHz electrical tone causes the cone to vibrate about 1,000 cycles per second.",
"Trace electrical-to-mechanical-to-acoustic energy conversion.",
"Protect hearing and do not short amplifier outputs.",
"A loudspeaker converts electrical signals into…","Sound|Radio carrier|Ionospheric reflection",0),
        new("Following a Station End to End","Following a Station End to End",
"A receiver must preserve modulation through RF selection, conversion, IF gain and detection.",
"The RF frequency and LO both change as tuning changes; the IF remains at 455 kHz.",
"Understanding each stage helps diagnose a silent or distorted receiver.",
"At 1,200 kHz RF, high-side LO=1,655 kHz, giving 455 kHz IF.",
"Trace one station through every stage and write the frequency at each point.",
"Disconnect power before rewiring hardware.",
"At 1,200 kHz RF, the high-side LO is…","1,655 kHz|745 kHz|455 kHz",0)
    };

    /// <summary>
    /// A record compares by field values, so Array.IndexOf, Contains and the != checks match
    /// lessons by content; the distinct titles keep each entry unique. Title and Symbol hold the
    /// same text in every shown lesson.
    /// </summary>
    private sealed record Lesson(string Title, string Symbol, string Introduction, string Principles, string RadioUse, string Example, string Experiment, string Safety, string Question, string Answers, int Correct);

    /// <summary>
    /// Maps a component name to an image file name and a caption shown beneath it; lookups are by
    /// exact key string.
    /// </summary>
    private static readonly Dictionary<string,(string File,string Caption)> ComponentVisuals = new()
    {   ["Diodes"]=("meldanix_diodes_photo.png","User-supplied photograph — diode types"),
        ["Integrated Circuits"]=("meldanix_ic_photo.png","User-supplied photograph — integrated circuit packages"),
        ["Potentiometers"]=("meldanix_potentiometer_photo.png","User-supplied photograph — rotary potentiometer"),
        ["Antennas"]=("antenna_yagi_user.png","Actual component photograph"),
        ["Speakers"]=("speaker.png","Component illustration (photograph not yet available)"),
        ["Resistors"]=("resistor_reference.png","User-supplied component reference photograph"),
        ["Capacitors"]=("capacitor_types_reference.jpg","User-supplied component reference photograph"),
        ["Variable Capacitors"]=("variable_capacitors_reference.jpg","User-supplied component reference photograph"),
        ["Inductors"]=("inductor_types_reference.jpg","User-supplied component reference photograph"),
        ["LEDs"]=("meldanix_leds_photo.png","User-supplied photograph — LEDs"),
        ["Switches and Connectors"]=("meldanix_switches_photo.png","User-supplied photograph — switch types"),
        ["Transistors"]=("meldanix_transistors_photo.png","User-supplied photograph — transistor packages"),
        ["Transformers"]=("meldanix_transformers_photo.png","User-supplied watermarked transformer reference — not for redistribution")
    };
}
