/*
 * Presents thirteen built-in lessons on signals and modulation in a WPF window, with a searchable
 * lesson list on the left, the chosen lesson's text on the right and a button row along the
 * bottom. Searching rebuilds the list's items, and the list's selection change is the only route
 * into Load, so search, startup and previous/next navigation all work by setting the selection.
 * The field current holds the lesson on screen and gates reading aloud, navigation and the quiz;
 * it is null before the first load and whenever a search matches nothing. Speech goes through
 * SpeechController and is stopped before each load, before a quiz, on changing chapter and on
 * close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RenneRen;

/// <summary>
/// Builds its whole visual tree in code and keeps references to the controls it rewrites, so each
/// lesson change only updates text rather than rebuilding the layout.
/// </summary>
public sealed class SignalsModulationWindow : Window
{
    /// <summary>
    /// Argument order follows the Lesson record: title, symbol, introduction, principles, radio
    /// use, example, experiment, safety, question, '|'-separated answers and the zero-based index
    /// of the right answer. Array order sets the lesson number in the counter and the wrap-around
    /// order of previous/next.
    /// </summary>
    private static readonly Lesson[] Lessons =
    {
        new("Information and Carriers", "Information and Carriers",
            "A carrier is a radio-frequency signal used to convey information.",
            "Modulation changes a carrier property according to an information signal.",
            "AM broadcasting places audio information on an RF carrier.",
            "A 1 MHz carrier can carry a 1 kHz audio tone.",
            "Sketch a rapid carrier with a slowly varying envelope.",
            "Use receive-only demonstrations unless licensed.",
            "What carries information in a radio transmission?", "A modulated carrier|A battery alone|An unconnected speaker", 0),
        new("Amplitude Modulation", "Amplitude Modulation",
            "In conventional AM, the carrier amplitude follows the audio waveform.",
            "A full-carrier double-sideband AM signal contains a carrier and upper/lower sidebands.",
            "The diode detector recovers audio from the changing envelope.",
            "A 1,000 kHz carrier modulated by 1 kHz produces sidebands at 999 and 1,001 kHz.",
            "Mark the carrier and sidebands on a frequency axis.",
            "Do not transmit without authorization.",
            "Which parameter changes in AM?", "Carrier amplitude|Speed of light|Antenna height", 0),
        new("Modulation Depth", "Modulation Depth",
            "AM modulation index describes the relative envelope variation.",
            "For a single-tone ideal AM waveform, m=(Vmax−Vmin)/(Vmax+Vmin).",
            "Overmodulation can distort envelope detection.",
            "If Vmax=9 V and Vmin=3 V, m=0.5 or 50%.",
            "Compute m for several positive envelope extrema.",
            "Use simulated signals at safe low levels.",
            "What is m for Vmax=9 and Vmin=3?", "0.5|2|3", 0),
        new("AM Sidebands", "AM Sidebands",
            "Modulation creates spectral components around the carrier.",
            "For a single audio tone fm, sidebands appear at fc−fm and fc+fm.",
            "An AM IF filter must pass the desired carrier and audio sidebands.",
            "A 455 kHz IF with 3 kHz audio has sidebands at 452 and 458 kHz.",
            "Draw a 455 kHz IF spectrum for a 2 kHz tone.",
            "Keep signal generators within instrument limits.",
            "A 3 kHz tone on a 455 kHz carrier produces an upper sideband at…", "458 kHz|455 kHz|452 kHz", 0),
        new("AM Bandwidth", "AM Bandwidth",
            "A conventional double-sideband AM signal requires approximately twice its highest audio modulation frequency.",
            "Practical channel filters limit audio fidelity and adjacent-channel interference.",
            "Receiver IF bandwidth determines which sidebands are passed.",
            "Audio limited to 5 kHz ideally occupies about 10 kHz RF bandwidth.",
            "Calculate bandwidth for 3 kHz and 4.5 kHz audio limits.",
            "Follow legal bandwidth limits when transmitting.",
            "For 5 kHz highest audio frequency, DSB AM bandwidth is about…", "10 kHz|5 Hz|455 kHz", 0),
        new("Envelope Detection", "Envelope Detection",
            "A diode-capacitor detector can follow an AM signal envelope.",
            "Its RC time constant should smooth RF cycles but still follow audio variations.",
            "The AM detector block converts IF envelope variation into audio.",
            "A detector capacitor charges near envelope peaks and discharges between peaks.",
            "Sketch capacitor charging and discharging on an AM envelope.",
            "Use low-voltage demonstrations only.",
            "The envelope detector primarily recovers…", "Audio variation|Antenna direction|DC mains voltage", 0),
        new("Frequency Modulation", "Frequency Modulation",
            "FM encodes information as instantaneous frequency deviation.",
            "An ideal FM signal has nearly constant envelope; bandwidth depends on deviation and modulating frequency.",
            "FM receivers require frequency-sensitive demodulation, not a simple AM envelope detector.",
            "A VHF broadcast station may vary carrier frequency around its assigned centre.",
            "Compare sketches of AM amplitude change and FM cycle spacing.",
            "Transmit only where authorized.",
            "In FM, the information changes…", "Instantaneous frequency|Cable length|Speaker resistance", 0),
        new("Phase Modulation", "Phase Modulation",
            "PM varies carrier phase according to a message signal.",
            "PM and FM are related angle-modulation techniques but are not identical for the same modulating input.",
            "Digital and analog radio systems use phase-sensitive methods.",
            "A sudden phase change shifts where a sinusoid crosses zero.",
            "Sketch two sine waves with a phase offset.",
            "Use simulated examples.",
            "PM primarily changes…", "Carrier phase|Ground conductivity|Antenna diameter", 0),
        new("Single Sideband", "Single Sideband",
            "SSB suppresses the carrier and one sideband to use spectrum and power efficiently.",
            "A product detector with a local beat oscillator reconstructs intelligible audio.",
            "HF voice communication often uses USB or LSB.",
            "A 2 kHz tone in USB appears 2 kHz above the suppressed carrier reference.",
            "Compare AM and SSB spectra.",
            "Operate only within assigned privileges.",
            "SSB normally transmits…", "One sideband|Both sidebands and full carrier|Only DC", 0),
        new("CW and Morse Signals", "CW and Morse Signals",
            "CW radio communication keys a narrowband RF carrier on and off.",
            "The receiver beat-frequency oscillator converts the received carrier offset into an audible tone.",
            "CW can remain readable with relatively narrow receiver bandwidth.",
            "A 600 Hz audio pitch can result from a 600 Hz difference between BFO and IF carrier.",
            "Draw keyed carrier bursts for a dot and dash.",
            "Use receive-only practice or authorized transmission.",
            "A CW beat note arises from…", "Frequency difference|Speaker impedance|Antenna polarization alone", 0),
        new("Noise and Signal-to-Noise Ratio", "Noise and Signal-to-Noise Ratio",
            "SNR compares desired signal power with noise power over a defined bandwidth.",
            "Narrowing receiver bandwidth can reduce integrated noise when the desired signal still fits.",
            "AM reception becomes noisy when the desired carrier is weak relative to noise.",
            "A tenfold power ratio corresponds to 10 dB.",
            "Calculate 10 log10(signal power/noise power).",
            "Protect hearing when listening to noise.",
            "10 times more signal power than noise is…", "10 dB|1 dB|100 dB", 0),
        new("Digital Modulation Basics", "Digital Modulation Basics",
            "Digital radios map bits to changes in carrier amplitude, frequency or phase.",
            "ASK, FSK and PSK are families of keying methods; real systems use synchronization and filtering.",
            "Modern radio systems carry digital voice, data and control information.",
            "Binary FSK may use one tone for 0 and another for 1.",
            "Sketch two distinct tone frequencies representing bits.",
            "Use permitted bands and modes.",
            "FSK uses changes in…", "Frequency|Cable thickness|Antenna height", 0),
        new("Comparing Receiver Demodulators", "Comparing Receiver Demodulators",
            "Different modulation types require appropriate demodulation.",
            "Envelope detection suits conventional AM; product detection suits SSB; discriminators or PLL methods suit FM.",
            "Our AM detector block is designed for AM, not every radio mode.",
            "An SSB signal heard on a simple AM envelope detector sounds distorted or unintelligible.",
            "Match AM, FM and SSB to suitable detectors.",
            "Do not connect unknown high-level signals to a receiver input.",
            "Which is suitable for conventional AM?", "Envelope detector|Only FM discriminator|Only power supply", 0)
    };

    private static readonly Dictionary<string, (string File, string Caption)> ComponentVisuals = new()
    {
        ["Diodes"] = ("meldanix_diodes_photo.png", "User-supplied photograph — diode types"),
        ["Integrated Circuits"] = ("meldanix_ic_photo.png", "User-supplied photograph — integrated circuit packages"),
        ["Potentiometers"] = ("meldanix_potentiometer_photo.png", "User-supplied photograph — rotary potentiometer"),
        ["Antennas"] = ("antenna_yagi_user.png", "Actual component photograph"),
        ["Speakers"] = ("speaker.png", "Component illustration (photograph not yet available)"),
        ["Resistors"] = ("resistor_reference.png", "User-supplied component reference photograph"),
        ["Capacitors"] = ("capacitor_types_reference.jpg", "User-supplied component reference photograph"),
        ["Variable Capacitors"] = ("variable_capacitors_reference.jpg", "User-supplied component reference photograph"),
        ["Inductors"] = ("inductor_types_reference.jpg", "User-supplied component reference photograph"),
        ["LEDs"] = ("meldanix_leds_photo.png", "User-supplied photograph — LEDs"),
        ["Switches and Connectors"] = ("meldanix_switches_photo.png", "User-supplied photograph — switch types"),
        ["Transistors"] = ("meldanix_transistors_photo.png", "User-supplied photograph — transistor packages"),
        ["Transformers"] = ("meldanix_transformers_photo.png", "User-supplied watermarked transformer reference — not for redistribution")
    };

    private readonly Image componentImage = new();
    private readonly TextBlock imageCaption = new();
    /// <summary>
    /// Its items are replaced on every search, and its SelectionChanged handler is what calls Load.
    /// </summary>
    private readonly ListBox index = new();
    private readonly TextBox search = new();
    /// <summary>
    /// These blocks are shared by Load, Filter and ShowQuiz, which overwrite their text instead of
    /// creating new controls.
    /// </summary>
    private readonly TextBlock heading = new(), symbol = new(), body = new(), question = new(), feedback = new(), counter = new();
    private readonly StackPanel choices = new();
    private readonly Brush ink = new SolidColorBrush(Color.FromRgb(76, 48, 27));
    /// <summary>
    /// Null means no lesson is shown; Navigate, Speak and ShowQuiz return early in that case.
    /// </summary>
    private Lesson? current;
    private bool quizShown;

    public SignalsModulationWindow()
    {
        Title = "MELDANIX Electronics Classroom — Chapter 6: Signals, Modulation and Demodulation";
        Width = 1050; Height = 760; MinWidth = 750; MinHeight = 540;
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
        Background = new SolidColorBrush(Color.FromRgb(244, 230, 199));

        // Inside a DockPanel the last child fills the remaining space, so the header (top) and
        // button row (bottom) must be added before the two-column grid.
        var root = new DockPanel { Margin = new Thickness(16) };
        Content = root;

        var header = new StackPanel { Margin = new Thickness(0, 0, 0, 12) };
        DockPanel.SetDock(header, Dock.Top);
        root.Children.Add(header);
        header.Children.Add(new TextBlock { Text = "MELDANIX RADIOLAB  •  MELDANIX ELECTRONICS CLASSROOM", FontSize = 21, FontWeight = FontWeights.Bold, Foreground = ink });
        header.Children.Add(new TextBlock { Text = "CHAPTER 6 — SIGNALS, MODULATION AND DEMODULATION  |  Offline reference, spoken lessons and knowledge checks", FontSize = 12, Foreground = ink, Margin = new Thickness(0, 4, 0, 0) });

        var controls = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
        DockPanel.SetDock(controls, Dock.Bottom);
        root.Children.Add(controls);
        controls.Children.Add(Btn("◀ PREVIOUS", () => Navigate(-1)));
        controls.Children.Add(Btn("▶ NEXT LESSON", () => Navigate(1)));
        // READ TO ME and REPEAT both call Speak, so they behave identically.
        controls.Children.Add(Btn("READ TO ME", Speak));
        controls.Children.Add(Btn("■ STOP", () => SpeechController.Stop(this)));
        controls.Children.Add(Btn("REPEAT", Speak));
        controls.Children.Add(Btn("TEST MY KNOWLEDGE", ShowQuiz));
        // Stops this window's speech, opens the next chapter with the same Owner as this window,
        // then closes this one, so only one chapter window stays open.
        controls.Children.Add(Btn("CHAPTER 7  ▶", () => { SpeechController.Stop(this); new SuperhetReceiverWindow { Owner = Owner }.Show(); Close(); }));
        controls.Children.Add(Btn("◀  CHAPTER 5", () => { SpeechController.Stop(this); new AntennasTransmissionLinesWindow { Owner = Owner }.Show(); Close(); }));
        controls.Children.Add(Btn("CLOSE", Close));

        var columns = new Grid();
        columns.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(245) });
        columns.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        root.Children.Add(columns);

        var left = new DockPanel { Margin = new Thickness(0, 0, 12, 0) };
        Grid.SetColumn(left, 0);
        columns.Children.Add(left);
        search.Margin = new Thickness(0, 0, 0, 8);
        search.FontSize = 15;
        search.ToolTip = "Search Chapter 6 topics";
        DockPanel.SetDock(search, Dock.Top);
        left.Children.Add(search);
        // Runs on every keystroke, so the list narrows as the user types.
        search.TextChanged += (_, _) => Filter();
        index.FontSize = 14;
        index.Background = Brushes.BlanchedAlmond;
        // The x != current check means assigning the lesson already on screen does not reload it,
        // which keeps a quiz and its feedback in place when Filter reselects it.
        index.SelectionChanged += (_, _) => { if (index.SelectedItem is Lesson x && x != current) Load(x); };
        // The list shows each lesson's Title instead of the record's ToString text.
        index.DisplayMemberPath = nameof(Lesson.Title);
        left.Children.Add(index);

        var right = new DockPanel();
        Grid.SetColumn(right, 1);
        columns.Children.Add(right);
        var heads = new StackPanel { Margin = new Thickness(8, 0, 0, 8) };
        DockPanel.SetDock(heads, Dock.Top);
        right.Children.Add(heads);
        heading.FontSize = 25; heading.FontWeight = FontWeights.Bold; heading.Foreground = ink;
        heads.Children.Add(heading);
        symbol.FontSize = 15; symbol.Foreground = Brushes.DarkGoldenrod;
        heads.Children.Add(symbol);

        var scroll = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        right.Children.Add(scroll);
        // The content stack holds, top to bottom, the lesson text, the quiz question, the answer
        // buttons, the feedback line and the lesson counter.
        var content = newStack();
        scroll.Content = content;
        body.FontSize = 15; body.Foreground = ink; body.TextWrapping = TextWrapping.Wrap; body.LineHeight = 24;
        var picturePanel = new StackPanel { Margin = new Thickness(0, 0, 0, 14) };
        componentImage.Height = 240; componentImage.Width = 470; componentImage.Stretch = Stretch.Uniform; componentImage.HorizontalAlignment = HorizontalAlignment.Left;
        picturePanel.Children.Add(componentImage);
        imageCaption.Foreground = Brushes.SaddleBrown; imageCaption.FontSize = 11; imageCaption.TextWrapping = TextWrapping.Wrap;
        picturePanel.Children.Add(imageCaption);
        content.Children.Add(body);
        question.FontSize = 17; question.FontWeight = FontWeights.SemiBold; question.TextWrapping = TextWrapping.Wrap;
        question.Margin = new Thickness(0, 14, 0, 8);
        content.Children.Add(question);
        content.Children.Add(choices);
        feedback.FontSize = 14; feedback.TextWrapping = TextWrapping.Wrap; feedback.Margin = new Thickness(0, 10, 0, 8);
        content.Children.Add(feedback);
        counter.FontSize = 12; counter.Foreground = Brushes.SaddleBrown; counter.Margin = new Thickness(0, 10, 0, 0);
        content.Children.Add(counter);
        // Must run after every control is configured: with an empty search all lessons are listed,
        // SelectedIndex becomes 0, and the selection event loads the first lesson into the
        // controls set up above.
        Filter();
    }

    private static StackPanel newStack() => new() { Margin = new Thickness(10, 4, 18, 12) };

    /// <summary>
    /// Wraps any parameterless action in a Click handler and gives every button the same margin,
    /// colours and font size.
    /// </summary>
    private static Button Btn(string label, Action action)
    {
        var b = new Button { Content = label, Margin = new Thickness(3, 8, 3, 3), Padding = new Thickness(8, 6, 8, 6), Background = Brushes.BurlyWood, Foreground = Brushes.Black, FontSize = 12 };
        b.Click += (_, _) => action();
        return b;
    }

    /// <summary>
    /// Lists the lessons whose title, introduction, principles or radio-use text contains the
    /// trimmed search term, ignoring case; example, experiment, safety and quiz text are not
    /// searched. For example "SSB" matches Single Sideband and Comparing Receiver Demodulators, and
    /// the first of them is selected.
    /// </summary>
    private void Filter()
    {
        string term = search.Text.Trim();
        // An empty or all-space term matches every lesson, so clearing the box restores the full
        // list.
        var items = Lessons.Where(l => term.Length == 0 || (l.Title + " " + l.Introduction + " " + l.Principles + " " + l.RadioUse).Contains(term, StringComparison.OrdinalIgnoreCase)).ToList();
        // Captured before ItemsSource changes, because replacing the items can change the list's
        // selection.
        Lesson? previous = current;
        index.ItemsSource = items;
        // Reselecting the same lesson raises SelectionChanged again, which skips Load because it is
        // still current.
        if (previous != null && items.Contains(previous))
            index.SelectedItem = previous;
        else if (items.Count > 0)
            index.SelectedIndex = 0;
        else
        {
            // With nothing matched, the lesson display is cleared and speech is stopped, so no
            // earlier lesson's text or reading stays behind a "No matching lessons" heading.
            current = null;
            heading.Text = "No matching lessons";
            body.Text = "Try another search term.";
            question.Text = "";
            choices.Children.Clear();
            symbol.Text = "";
            counter.Text = "";
            feedback.Text = "";
            SpeechController.Stop(this);
        }
    }

    /// <summary>
    /// Speech is stopped first so the previous lesson's reading does not continue over the new one.
    /// The body is assembled in a fixed order of six headed sections, and the question, answer
    /// buttons and feedback are cleared so an earlier quiz does not stay on screen.
    /// </summary>
    private void Load(Lesson lesson)
    {
        SpeechController.Stop(this);
        current = lesson; quizShown = false;
        heading.Text = lesson.Title;
        symbol.Text = "Key concept / unit: " + lesson.Symbol;
        componentImage.Source = null;
        imageCaption.Text = "";
        body.Text = "WHAT IS IT?\n" + lesson.Introduction + "\n\nHOW IT WORKS\n" + lesson.Principles + "\n\nWHY IT IS NEEDED IN RADIO\n" + lesson.RadioUse + "\n\nWORKED EXAMPLE\n" + lesson.Example + "\n\nTRY IT YOURSELF\n" + lesson.Experiment + "\n\nSAFETY NOTE\n" + lesson.Safety;
        question.Text = ""; choices.Children.Clear(); feedback.Text = "";
        // The number comes from the full Lessons array, not the filtered list: after searching
        // "SSB" and picking Single Sideband the counter reads "Lesson 9 of 13".
        counter.Text = "Lesson " + (Array.IndexOf(Lessons, lesson) + 1) + " of " + Lessons.Length + "   •   Choose TEST MY KNOWLEDGE for a short check.";
    }

    /// <summary>
    /// Moves by step lessons through the full array, wrapping at both ends. Adding Lessons.Length
    /// keeps the dividend non-negative: going back from the first lesson gives (0 - 1 + 13) % 13 =
    /// 12, the last lesson, and going forward from 12 gives (12 + 1 + 13) % 13 = 0.
    /// </summary>
    private void Navigate(int step)
    {
        if (current == null) return;
        int currentIndex = Array.IndexOf(Lessons, current);
        var next = Lessons[(currentIndex + step + Lessons.Length) % Lessons.Length];
        // The search is cleared first so the target lesson is among the list's items before it is
        // selected. Clearing runs Filter, which reselects current without reloading, and the
        // assignment below then triggers the load of the target.
        search.Clear();
        index.SelectedItem = next;
        index.ScrollIntoView(next);
    }

    /// <summary>
    /// Reads the title, introduction, principles, radio use, example and experiment; the safety
    /// note and the quiz are not spoken.
    /// </summary>
    private void Speak()
    {
        if (current == null)
            return;
        SpeechController.Speak(this, current.Title + ". " + current.Introduction + " " + current.Principles + " Why it matters in a radio: " + current.RadioUse + " Example: " + current.Example + " Try this: " + current.Experiment);
    }

    /// <summary>
    /// Replaces the quiz area with one button per answer and reads the question aloud. Calling it
    /// again rebuilds the buttons and clears any feedback.
    /// </summary>
    private void ShowQuiz()
    {
        if (current == null)
            return;

        SpeechController.Stop(this);
        quizShown = true;
        // Captured so each answer handler knows which lesson it belongs to, even after current
        // changes.
        var lesson = current;
        question.Text = "MELDANIX CLASSROOM ASKS: " + lesson.Question;
        choices.Children.Clear(); feedback.Text = "";
        // Answers are split on '|': "0.5|2|3" becomes buttons "A. 0.5", "B. 2" and "C. 3", and a
        // Correct of 0 marks A as right.
        var labels = lesson.Answers.Split('|');
        for (int i = 0; i < labels.Length; i++)
        {
            // A copy of i is needed because every closure made in a for loop shares the one loop
            // variable, which would equal labels.Length by the time any button is clicked.
            int answer = i;
            var b = Btn($"{(char)('A' + i)}. {labels[i]}", () =>
            {
                // A click that arrives after a different lesson was loaded does nothing, so an old
                // question's buttons cannot report on the new lesson.
                if (current != lesson)
                    return;
                // Only the feedback text and colour change and the buttons stay in place, so after
                // a wrong answer the user can try another.
                if (answer == lesson.Correct)
                {
                    feedback.Text = "✓ Correct! Well done. MELDANIX says: You understand this concept.";
                    feedback.Foreground = Brushes.DarkGreen;
                }
                else
                {
                    feedback.Text = "Not quite. Review the lesson, then try another answer.";
                    feedback.Foreground = Brushes.DarkRed;
                }
            });
            b.HorizontalAlignment = HorizontalAlignment.Left;
            choices.Children.Add(b);
        }
        SpeechController.Speak(this, lesson.Question);
    }

    /// <summary>
    /// Stops speech started for this window so it does not carry on after the window has closed.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
        SpeechController.Stop(this);
        base.OnClosed(e);
    }

    /// <summary>
    /// As a record, Lesson compares by value; items.Contains, Array.IndexOf and the x != current
    /// check all use that equality, and since every title in Lessons is different, each lesson
    /// equals only itself. Correct is a zero-based index into the '|'-separated Answers.
    /// </summary>
    private sealed record Lesson(string Title, string Symbol, string Introduction, string Principles, string RadioUse,
        string Example, string Experiment, string Safety, string Question, string Answers, int Correct);
}
