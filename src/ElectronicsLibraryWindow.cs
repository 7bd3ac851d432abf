/*
 * Builds a WPF window for a chapter of component lessons: a searchable list on the left, and on
 * the right the selected lesson's heading, notation, photograph, text and an optional
 * multiple-choice check. Control flows from the search box through Filter, which rebuilds the list
 * and picks a selection, into the list's SelectionChanged handler, which calls Load to fill the
 * right-hand controls from one Lesson record. The field current is the shared state that the
 * actions read; it is null only when the search matches nothing, and Navigate, Speak and ShowQuiz
 * then do nothing. Narration goes through SpeechController, and loading a lesson, opening a quiz,
 * changing chapter and closing the window each stop it first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RenneRen;

/// <summary>
/// Lesson content and the photo mapping are static, so every instance shares them; each window owns
/// its own controls and its own current lesson.
/// </summary>
public sealed class ElectronicsLibraryWindow : Window
{
    /// <summary>
    /// These controls are created once with the window, and only their contents change afterwards;
    /// Load, ShowQuiz and the empty-search branch of Filter rewrite them in place rather than
    /// rebuilding the layout.
    /// </summary>
    private readonly Image componentImage = new Image();
    private readonly TextBlock imageCaption = new TextBlock();
    /// <summary>
    /// ItemsSource is replaced on each search, so the list always holds Lesson records taken from
    /// the static array.
    /// </summary>
    private readonly ListBox index = new ListBox();
    private readonly TextBox search = new TextBox();
    private readonly TextBlock heading = new TextBlock();
    private readonly TextBlock symbol = new TextBlock();
    private readonly TextBlock body = new TextBlock();
    private readonly TextBlock question = new TextBlock();
    private readonly TextBlock feedback = new TextBlock();
    private readonly TextBlock counter = new TextBlock();
    private readonly StackPanel choices = new StackPanel();
    /// <summary>
    /// One brush is reused for the main text colour so the header, heading and body stay the same
    /// shade.
    /// </summary>
    private readonly Brush ink = new SolidColorBrush(Color.FromRgb(76, 48, 27));
    /// <summary>
    /// The lesson whose content is on screen; it is null after a search with no matches.
    /// SelectionChanged compares against it, so re-selecting the same lesson does not reload it and
    /// stop narration.
    /// </summary>
    private Lesson? current;
    /// <summary>
    /// Set by ShowQuiz and cleared by Load, so it reflects whether the quiz was opened for the
    /// lesson now shown.
    /// </summary>
    private bool quizShown;

    public ElectronicsLibraryWindow()
    {
        Title = "MELDANIX Electronics Classroom — Chapter 1: Electronic Components";
        Width = 1050; Height = 760; MinWidth = 750; MinHeight = 540;
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
        Background = new SolidColorBrush(Color.FromRgb(244, 230, 199));

        // The header and footer are docked and added before the grid, so the grid, as the
        // DockPanel's last child, fills the space left between them.
        var root = new DockPanel { Margin = new Thickness(16) };
        Content = root;

        var header = new StackPanel { Margin = new Thickness(0, 0, 0, 12) };
        DockPanel.SetDock(header, Dock.Top);
        root.Children.Add(header);
        header.Children.Add(new TextBlock { Text = "MELDANIX RADIOLAB  •  MELDANIX ELECTRONICS CLASSROOM", FontSize = 21, FontWeight = FontWeights.Bold, Foreground = ink });
        header.Children.Add(new TextBlock { Text = "CHAPTER 1 — ELECTRONIC COMPONENTS  |  Offline reference, spoken lessons and knowledge checks", FontSize = 12, Foreground = ink, Margin = new Thickness(0, 4, 0, 0) });

        var footer = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
        DockPanel.SetDock(footer, Dock.Bottom);
        root.Children.Add(footer);
        // PREVIOUS and NEXT wrap around the chapter; see Navigate.
        footer.Children.Add(Btn("◀ PREVIOUS", () => Navigate(-1)));
        footer.Children.Add(Btn("▶ NEXT LESSON", () => Navigate(1)));
        // READ TO ME and REPEAT both call Speak with the same text, so they behave identically
        // here.
        footer.Children.Add(Btn("READ TO ME", () => Speak()));
        footer.Children.Add(Btn("■ STOP", () => SpeechController.Stop(this)));
        footer.Children.Add(Btn("REPEAT", () => Speak()));
        footer.Children.Add(Btn("TEST MY KNOWLEDGE", () => ShowQuiz()));
        // Narration is stopped before this window closes; the next chapter's window takes this
        // window's Owner, so it sits under the same parent once this one is gone.
        footer.Children.Add(Btn("CHAPTER 2  ▶", () => { SpeechController.Stop(this); new ElectricityFundamentalsWindow { Owner = Owner }.Show(); Close(); }));
        // Close is passed as a method group and converted to the Action that Btn wires to Click.
        footer.Children.Add(Btn("CLOSE", Close));

        var grid = new Grid();
        // The index column is a fixed 245 pixels; the lesson column takes all remaining width.
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(245) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        root.Children.Add(grid);

        var left = new DockPanel { Margin = new Thickness(0, 0, 12, 0) };
        Grid.SetColumn(left, 0);
        grid.Children.Add(left);
        search.Margin = new Thickness(0, 0, 0, 8);
        search.FontSize = 15;
        search.ToolTip = "Search Chapter 1 topics";
        DockPanel.SetDock(search, Dock.Top);
        left.Children.Add(search);
        // Each keystroke re-runs Filter against the full lesson array.
        search.TextChanged += (_, _) => Filter();
        index.FontSize = 14;
        index.Background = Brushes.BlanchedAlmond;
        // Setting ItemsSource clears the selection and raises this event with no item, which the
        // pattern test ignores; the current-lesson check stops a redundant Load.
        index.SelectionChanged += (_, _) => { if (index.SelectedItem is Lesson lesson && lesson != current) Load(lesson); };
        // Shows each Lesson by its Title property rather than the record's ToString text.
        index.DisplayMemberPath = "Title";
        left.Children.Add(index);

        var right = new DockPanel();
        Grid.SetColumn(right, 1);
        grid.Children.Add(right);
        var topic = new StackPanel { Margin = new Thickness(8, 0, 0, 8) };
        DockPanel.SetDock(topic, Dock.Top);
        right.Children.Add(topic);
        heading.FontSize = 25; heading.FontWeight = FontWeights.Bold; heading.Foreground = ink;
        topic.Children.Add(heading);
        symbol.FontSize = 15; symbol.Foreground = Brushes.DarkGoldenrod;
        topic.Children.Add(symbol);
        // The scroll viewer is the right panel's last child, so it fills the area under the
        // heading and scrolls the photo, lesson text and quiz choices together.
        var scroll = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        right.Children.Add(scroll);
        var panel = newStack();
        scroll.Content = panel;
        body.FontSize = 15;
        body.Foreground = ink;
        body.TextWrapping = TextWrapping.Wrap;
        body.LineHeight = 24;
        var visual = new StackPanel { Margin = new Thickness(0, 0, 0, 14) };
        // Uniform stretch keeps the photograph's aspect ratio inside a fixed 470 by 240 box, so
        // differently shaped photos do not shift the text below.
        componentImage.Height = 240; componentImage.Width = 470; componentImage.Stretch = Stretch.Uniform; componentImage.HorizontalAlignment = HorizontalAlignment.Left;
        visual.Children.Add(componentImage);
        imageCaption.Foreground = Brushes.SaddleBrown; imageCaption.FontSize = 11; imageCaption.TextWrapping = TextWrapping.Wrap;
        visual.Children.Add(imageCaption);
        panel.Children.Add(visual);
        panel.Children.Add(body);
        question.FontSize = 17; question.FontWeight = FontWeights.SemiBold; question.TextWrapping = TextWrapping.Wrap; question.Margin = new Thickness(0, 14, 0, 8);
        panel.Children.Add(question);
        panel.Children.Add(choices);
        feedback.FontSize = 14; feedback.TextWrapping = TextWrapping.Wrap; feedback.Margin = new Thickness(0, 10, 0, 8);
        panel.Children.Add(feedback);
        counter.FontSize = 12; counter.Foreground = Brushes.SaddleBrown; counter.Margin = new Thickness(0, 10, 0, 0);
        panel.Children.Add(counter);

        // Runs last, after every control exists, because with an empty search it selects the first
        // lesson and SelectionChanged then calls Load, which writes to all of them.
        Filter();
    }

    /// <summary>
    /// Shared margin for the scrolling lesson panel.
    /// </summary>
    private static StackPanel newStack() => new StackPanel { Margin = new Thickness(10, 4, 18, 12) };
    /// <summary>
    /// Builds a footer or quiz button with the common styling and runs the given action on each
    /// click.
    /// </summary>
    private static Button Btn(string label, Action action)
    {
        var item = new Button { Content = label, Margin = new Thickness(3, 8, 3, 3), Padding = new Thickness(8, 6, 8, 6), Background = Brushes.BurlyWood, Foreground = Brushes.Black, FontSize = 12 };
        item.Click += (_, _) => action();
        return item;
    }
    /// <summary>
    /// Rebuilds the lesson list from the search text and decides what stays selected: the current
    /// lesson if it still matches, otherwise the first match, otherwise an empty page with
    /// narration stopped.
    /// </summary>
    private void Filter()
    {
        // Surrounding spaces are trimmed, so a blank or whitespace-only search shows all lessons.
        string term = search.Text.Trim();
        // Only title, introduction, principles and radio use are searched, case-insensitively. For
        // example, "coil" lists Inductors and Speakers but not Variable Capacitors, whose only
        // "coil" is in its worked example, which is not searched.
        var all = Lessons.Where(l => term.Length == 0 || (l.Title + " " + l.Introduction + " " + l.Principles + " " + l.RadioUse).Contains(term, StringComparison.OrdinalIgnoreCase)).ToList();
        var chosen = current;
        index.ItemsSource = all;
        // Re-selecting the surviving lesson fires SelectionChanged, which skips Load because it is
        // still current, so narration and an open quiz carry on while the user types.
        if (chosen is not null && all.Contains(chosen)) index.SelectedItem = chosen;
        else if (all.Count > 0) index.SelectedIndex = 0;
        else { current = null; heading.Text = "No matching lessons"; body.Text = "Try another search term."; question.Text = ""; choices.Children.Clear(); symbol.Text = ""; counter.Text = ""; feedback.Text = ""; componentImage.Source = null; imageCaption.Text = ""; SpeechController.Stop(this); }
    }
    /// <summary>
    /// Stops narration first, then fills the right-hand controls from one lesson and resets the
    /// quiz area, so nothing from the previous lesson or quiz stays visible.
    /// </summary>
    private void Load(Lesson lesson)
    {
        SpeechController.Stop(this);
        current = lesson;
        quizShown = false;
        heading.Text = lesson.Title;
        symbol.Text = "Component / schematic notation: " + lesson.Symbol;
        // Cleared before the lookup so that a missing entry or a failed load leaves no image from
        // the previous lesson.
        componentImage.Source = null;
        // The lookup uses the exact title text, so a renamed lesson also needs its key changed in
        // ComponentVisuals.
        if (ComponentVisuals.TryGetValue(lesson.Title, out var visual))
        {
            try
            {
                // Reads the image from the application's packaged resources under
                // Assets/Components through a pack URI, not from a file on disk.
                var source = Application.GetResourceStream(new Uri("pack://application:,,,/RenneRen;component/Assets/Components/" + visual.File, UriKind.Absolute));
                // A null result is turned into an exception so it ends in the same catch and
                // caption as any other load failure.
                if (source is null) throw new InvalidOperationException("Embedded image resource not found");
                using var stream = source.Stream;
                var bitmap = new System.Windows.Media.Imaging.BitmapImage();
                bitmap.BeginInit();
                // OnLoad decodes the whole image during EndInit, which lets the using declaration
                // dispose the stream at the end of the try block while the bitmap stays usable.
                bitmap.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
                // Freezing makes the bitmap read-only, so WPF does not need to track changes to
                // it.
                bitmap.Freeze();
                componentImage.Source = bitmap;
                imageCaption.Text = visual.Caption + " — " + lesson.Title;
            }
            catch (Exception ex)
            {
                // The error goes into the caption, so the lesson text still loads when an image is
                // missing or damaged.
                imageCaption.Text = "Could not load photograph: " + visual.File + " (" + ex.Message + ")";
            }
        }
        else
        {
            imageCaption.Text = "Photograph pending — no substitute image shown.";
        }
        // Sections appear in a fixed order separated by blank lines; Safety is shown here but is
        // not part of the narrated text built in Speak.
        body.Text =
            "WHAT IS IT?\n" + lesson.Introduction + "\n\n" +
            "HOW IT WORKS\n" + lesson.Principles + "\n\n" +
            "WHY IT IS NEEDED IN RADIO\n" + lesson.RadioUse + "\n\n" +
            "WORKED EXAMPLE\n" + lesson.Example + "\n\n" +
            "TRY IT YOURSELF\n" + lesson.Experiment + "\n\n" +
            "SAFETY NOTE\n" + lesson.Safety;
        // Clears any quiz left from the previous lesson; ShowQuiz fills these controls again.
        question.Text = "";
        choices.Children.Clear();
        feedback.Text = "";
        // The position comes from the full Lessons array, not the filtered list, so Resistors
        // reads "Lesson 1 of 13" whatever the search shows.
        counter.Text = $"Lesson {Array.IndexOf(Lessons, lesson) + 1} of {Lessons.Length}   •   Choose TEST MY KNOWLEDGE for a short check.";
    }
    /// <summary>
    /// Moves step places through the full array, wrapping at both ends, then selects the target in
    /// the list so that Load runs through SelectionChanged.
    /// </summary>
    private void Navigate(int step)
    {
        // No current lesson means an empty search result, so there is no position to move from.
        if (current is null) return;
        int here = Array.IndexOf(Lessons, current);
        // Adding Lessons.Length keeps the left operand non-negative, because C#'s % keeps the
        // dividend's sign. From Resistors at 0, step -1 gives (0 - 1 + 13) % 13 = 12, Speakers;
        // from Speakers, step 1 gives (12 + 1 + 13) % 13 = 0.
        var next = Lessons[(here + step + Lessons.Length) % Lessons.Length];
        // The search is cleared first so the full list is restored; a target that the filter had
        // removed from the list could not be selected.
        search.Clear();
        index.SelectedItem = next;
        // Brings the newly selected lesson into view in the index.
        index.ScrollIntoView(next);
    }
    /// <summary>
    /// Narrates the current lesson's title, introduction, principles, radio use, example and
    /// experiment as one string; the safety note is not read.
    /// </summary>
    private void Speak()
    {
        if (current is null) return;
        SpeechController.Speak(this, current.Title + ". " + current.Introduction + " " + current.Principles + " Why it matters in a radio: " + current.RadioUse + " Example: " + current.Example + " Try this: " + current.Experiment);
    }
    /// <summary>
    /// Stops narration, shows the current lesson's question with one button per answer, and then
    /// reads the question aloud.
    /// </summary>
    private void ShowQuiz()
    {
        if (current is null) return;
        SpeechController.Stop(this);
        quizShown = true;
        // Captured in a local so each answer button stays tied to the lesson it was created for.
        var lesson = current;
        question.Text = "MELDANIX CLASSROOM ASKS: " + lesson.Question;
        choices.Children.Clear();
        feedback.Text = "";
        // Answers holds the choices separated by '|', so a choice cannot contain that character;
        // Correct is a zero-based index into this split.
        var labels = lesson.Answers.Split('|');
        for (int i = 0; i < labels.Length; i++)
        {
            // A per-iteration copy of i is needed because the for loop's variable is shared by all
            // lambdas created in the loop and would read 3 after a three-choice loop.
            int answer = i;
            // 'A' + i gives the letter label: 0 becomes A, 1 becomes B and 2 becomes C.
            var button = Btn((char)('A' + i) + ". " + labels[i], () =>
            {
                // Clicks are ignored once another lesson has become current.
                if (current != lesson) return;
                // Any choice can be tried again; feedback is replaced on each click and no score
                // is kept.
                if (answer == lesson.Correct) { feedback.Text = "✓ Correct! Well done. MELDANIX says: You understand this component."; feedback.Foreground = Brushes.DarkGreen; }
                else { feedback.Text = "Not quite. Review the lesson, then try another answer."; feedback.Foreground = Brushes.DarkRed; }
            });
            button.HorizontalAlignment = HorizontalAlignment.Left;
            choices.Children.Add(button);
        }
        // Only the question is spoken; the answer letters and texts are not read.
        SpeechController.Speak(this, lesson.Question);
    }
    /// <summary>
    /// Stops narration for this window when it closes, before the base handler runs.
    /// </summary>
    protected override void OnClosed(EventArgs e) { SpeechController.Stop(this); base.OnClosed(e); }

    /// <summary>
    /// Titles with no entry here get the "Photograph pending" caption and no image. File names are
    /// resolved under Assets/Components in the RenneRen assembly.
    /// </summary>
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

    /// <summary>
    /// Being a record, Lesson compares by value, and Filter's Contains, Array.IndexOf and the !=
    /// checks use that comparison; distinct titles keep any two lessons from being equal.
    /// </summary>
    private sealed record Lesson(string Title, string Symbol, string Introduction, string Principles, string RadioUse, string Example,
                                 string Experiment, string Safety, string Question, string Answers, int Correct);
    /// <summary>
    /// Array order sets the lesson numbers in the counter and the order PREVIOUS and NEXT step
    /// through. With an empty search it is also the list order, so the first entry is the lesson
    /// shown when the window opens.
    /// </summary>
    private static readonly Lesson[] Lessons =
    {
        new("Resistors", "R • Ω",
            "A resistor opposes current and creates predictable voltage drops. Fixed resistors are commonly carbon-film or metal-film devices; variable resistors are called potentiometers or rheostats.",
            "Ohm's law: V = I × R. Power dissipated: P = I²R. Series resistances add; parallel resistances combine reciprocally. Values are marked by colour bands or printed codes.",
            "Set transistor bias, limit LED current, form voltage dividers, control gain and establish RC time constants.",
            "A 1 kΩ resistor carrying 5 mA drops 5 V and dissipates 25 mW.",
            "Measure a disconnected resistor with a multimeter. Compare the colour-code value and the measured resistance.",
            "Never measure resistance on a powered circuit.",
            "Which law connects voltage, current and resistance?", "Ohm's law|Snell's law|Kepler's law", 0),
        new("Potentiometers", "VR • Ω",
            "A potentiometer is a three-terminal variable resistor with a movable wiper. As a voltage divider it produces an adjustable fraction of an input voltage.",
            "The end terminals have a fixed total resistance; the wiper moves between them. A rheostat uses two terminals for adjustable resistance.",
            "Adjust receiver volume, tuning sensitivity, amplifier bias or gain controls.",
            "A 10 kΩ pot across 5 V can ideally deliver about 0–5 V at an unloaded wiper.",
            "Turn a potentiometer while watching wiper voltage on a meter.",
            "A potentiometer has limited current and power ratings.",
            "What moves inside a potentiometer?", "A wiper|A diode junction|An antenna", 0),
        new("Capacitors", "C • F",
            "A capacitor stores energy in an electric field between conductive plates separated by an insulator called a dielectric.",
            "Capacitance C = Q/V; stored energy E = ½CV². Capacitive reactance Xc = 1/(2πfC), so higher frequency means lower reactance. Some capacitors are polarized.",
            "With inductors they form tuned circuits; they also couple audio, bypass unwanted RF, filter power supplies and shape detector envelopes.",
            "A 100 nF capacitor has reactance about 1.6 kΩ at 1 kHz.",
            "Compare an audio signal before and after a coupling capacitor, or vary capacitance in a simulated LC circuit.",
            "Electrolytic capacitors must be connected with correct polarity and safely discharged.",
            "What does a capacitor primarily store?", "Energy in an electric field|Energy in a magnetic field|Sound pressure", 0),
        new("Variable Capacitors", "VC • pF",
            "A variable capacitor changes capacitance by altering overlapping plate area or dielectric spacing. Air-variable capacitors are familiar in vintage radios.",
            "For an LC resonator, f = 1/(2π√(LC)). Increasing capacitance lowers resonant frequency if inductance stays constant.",
            "Used to tune a radio receiver across stations; trimmer capacitors align resonant stages.",
            "With a fixed coil, doubling C lowers resonant frequency by a factor of √2.",
            "Turn a simulated tuning capacitor and observe the frequency move down as capacitance increases.",
            "Avoid bending rotor and stator plates together; shorted plates spoil tuning.",
            "Increasing C in an LC tuner makes frequency…", "Decrease|Increase|Stay unchanged", 0),
        new("Inductors", "L • H",
            "An inductor is a coil or conductor geometry that stores energy in a magnetic field when current flows.",
            "Inductance opposes changes in current: V = L × dI/dt. Inductive reactance XL = 2πfL increases with frequency. Magnetic cores increase inductance but may saturate.",
            "Used in RF tuning, chokes, oscillators, filters and impedance matching.",
            "A 100 µH inductor has reactance about 628 Ω at 1 MHz.",
            "Compare AC response at low and high frequency or change coil turns in a resonator.",
            "Coils can develop voltage spikes when current is interrupted.",
            "An inductor stores energy in which field?", "Magnetic|Electric|Acoustic", 0),
        new("Transformers", "T • turns",
            "A transformer uses two or more magnetically coupled windings to transfer changing electrical energy between circuits.",
            "For an ideal transformer Vsecondary/Vprimary = Nsecondary/Nprimary; current changes inversely. Ordinary transformers require changing magnetic flux, so steady DC does not transfer continuously.",
            "Used for impedance matching, isolation, audio coupling and power supply voltage conversion.",
            "A 2:1 turns ratio ideally produces half the primary AC voltage at the secondary.",
            "Measure primary and secondary AC voltages using a safe low-voltage transformer.",
            "Never connect an experimental transformer directly to mains power.",
            "A transformer operates through…", "Magnetic coupling|Chemical reaction|Light emission", 0),
        new("Diodes", "D • ▶|",
            "A diode is a semiconductor junction that conducts strongly in one direction and blocks most current in the other direction.",
            "A silicon diode typically develops a forward drop around 0.6–0.7 V at moderate current, but the value varies. Reverse breakdown and current ratings matter.",
            "Rectify AC, detect AM envelopes, protect circuits and switch signals.",
            "An AM envelope detector can use a diode followed by an RC smoothing network.",
            "Use a multimeter diode-test function to compare forward and reverse directions.",
            "Observe polarity and maximum reverse-voltage ratings.",
            "A diode mainly allows current…", "One direction|Both equally|Only at radio frequency", 0),
        new("LEDs", "LED • ↗↗",
            "A light-emitting diode converts electrical energy into light when forward biased.",
            "Colour depends on semiconductor bandgap. Forward voltage varies with colour and current. An LED needs a suitable current-limiting resistor or driver.",
            "Indicate receiver power, signal activity, tuning status and fault conditions.",
            "With 5 V supply, 2 V LED and 10 mA target, R ≈ (5−2)/0.01 = 300 Ω.",
            "Use a low-voltage supply and series resistor to observe LED polarity.",
            "Never connect a bare LED directly across a supply without current limiting.",
            "What protects a basic LED from excessive current?", "Series resistor|Larger antenna|Speaker", 0),
        new("Transistors", "Q • BJT/FET",
            "A transistor is a semiconductor device that controls a larger current or signal using a smaller control signal.",
            "A BJT uses base, collector and emitter; a FET uses gate, drain and source. Proper bias keeps an amplifier in its useful operating region. Transistors can also switch.",
            "Provide RF and audio gain, build local oscillators, buffer circuits and drive outputs.",
            "A common-emitter amplifier can provide voltage gain but may invert signal phase.",
            "Compare input and output sine waves; increase drive until clipping appears.",
            "Check device pinout and power dissipation before connecting.",
            "Why is transistor bias important?", "To establish operating conditions|To change wire colour|To eliminate all noise", 0),
        new("Integrated Circuits", "IC • ▣",
            "An integrated circuit contains many transistors, resistors and other structures fabricated together on a semiconductor chip.",
            "ICs can be analog, digital or mixed-signal. Pinout, supply voltage, input limits and bypass capacitors must follow the datasheet.",
            "Audio amplifiers, IF processing, frequency synthesis, detection and microcontroller-based radio functions.",
            "An audio amplifier IC may replace several discrete transistor stages.",
            "Find pin 1 and identify power, ground, input and output pins from a datasheet.",
            "Reversed power or overvoltage can destroy an IC.",
            "Where do you find an IC's correct pinout?", "Datasheet|Colour of case|Antenna length", 0),
        new("Switches and Connectors", "SW • ○/○",
            "Switches open, close or redirect electrical paths. Connectors make reliable detachable connections between circuits.",
            "A switch has contact resistance, voltage and current ratings. Connector impedance and shielding matter at radio frequencies.",
            "Choose power, modes and signal paths; connect antenna, speaker and module test points.",
            "An SPDT switch routes one common terminal to either of two outputs.",
            "Use a continuity meter to map a switch's terminals in each position.",
            "Disconnect power before rewiring; avoid shorting supply rails.",
            "An SPDT switch has how many selectable throws?", "Two|One|Four", 0),
        new("Antennas", "ANT • ))",
            "An antenna converts between guided electrical signals and electromagnetic waves in space.",
            "Antenna behaviour depends on wavelength λ = c/f, dimensions, orientation, matching and nearby objects. Reception is often limited by noise and propagation.",
            "The receiver antenna captures many broadcast signals and supplies a weak RF voltage for selection and amplification.",
            "At 1 MHz, wavelength is approximately 300 m; a quarter wavelength is about 75 m.",
            "Compare received signal strength with antenna length and orientation in a safe receiving setup.",
            "Keep antennas away from power lines and electrical hazards.",
            "What is the approximate wavelength at 1 MHz?", "300 metres|3 metres|3 kilometres", 0),
        new("Speakers", "SPK • ◖))",
            "A dynamic speaker converts changing electrical current into sound using a voice coil, magnet and moving cone.",
            "Alternating coil current produces force; cone movement generates pressure waves. Impedance varies with frequency and speaker efficiency affects loudness.",
            "Reproduces the detected and amplified audio program at the receiver output.",
            "An 8 Ω nominal speaker driven by 2 Vrms would receive about 0.5 W under a resistive approximation.",
            "Listen to a low-volume sine tone and relate frequency to pitch and amplitude to loudness.",
            "Avoid excessive volume and amplifier output power.",
            "A moving speaker cone creates…", "Air pressure waves|Radio carriers|Direct current", 0)
    };
}
