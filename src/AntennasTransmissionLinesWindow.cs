/*
 * Runs a self-contained WPF window, built entirely in code, that teaches a fixed list of thirteen
 * antenna and feed-line lessons with search, spoken narration and a one-question quiz per lesson.
 * Typing in the search box calls Filter, which rebuilds the index list and selects a lesson; the
 * list's selection change calls Load, which fills the heading, body text and counter. Navigate,
 * Speak and ShowQuiz all act on the shared current field and do nothing while it is null. Speech
 * is stopped before a new lesson loads, before a quiz starts, before switching chapters and when
 * the window closes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RenneRen;

/// <summary>
/// Self-contained Chapter 5 classroom: antennas and transmission lines.
/// </summary>
public sealed class AntennasTransmissionLinesWindow : Window
{
    /// <summary>
    /// The lesson on screen, set only by Load; Filter sets it to null when no lesson matches the
    /// search. The selection handler compares against it so that reselecting the same lesson does
    /// not reload it.
    /// </summary>
    Lesson current;
    /// <summary>
    /// Set to true when ShowQuiz builds the answer buttons and reset to false on every Load.
    /// </summary>
    bool quizShown;
    /// <summary>
    /// Load clears its Source and the caption text each time a lesson is shown.
    /// </summary>
    readonly Image componentImage = new();
    readonly TextBlock imageCaption = new();
    /// <summary>
    /// Filter replaces its ItemsSource with the matching lessons, and a change in its selection is
    /// what triggers Load.
    /// </summary>
    readonly ListBox index = new();
    readonly TextBox search = new();
    readonly TextBlock heading = new();
    readonly TextBlock symbol = new();
    readonly TextBlock body = new();
    readonly TextBlock question = new();
    readonly TextBlock feedback = new();
    readonly TextBlock counter = new();
    /// <summary>
    /// Holds the answer buttons for the current quiz; Load, Filter and ShowQuiz clear it so stale
    /// answers never remain.
    /// </summary>
    readonly StackPanel choices = new();
    /// <summary>
    /// One shared dark-brown brush used for the header, heading and body text.
    /// </summary>
    readonly Brush ink = new SolidColorBrush(Color.FromRgb(76,48,27));

    /// <summary>
    /// The DockPanel children are added in this order: header docked top, navigation docked bottom,
    /// then the content grid. The grid is added last so that it fills the remaining space, because
    /// a DockPanel stretches its last child by default.
    /// </summary>
    public AntennasTransmissionLinesWindow()
    {
        Title = "MELDANIX Electronics Classroom — Chapter 5: Antennas and Transmission Lines";
        Width = 1050; Height = 760; MinWidth = 750; MinHeight = 540;
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
        Background = new SolidColorBrush(Color.FromRgb(244,230,199));
        var root = new DockPanel { Margin = new Thickness(16) }; Content = root;
        var header = new StackPanel { Margin = new Thickness(0,0,0,12) }; DockPanel.SetDock(header, Dock.Top); root.Children.Add(header);
        header.Children.Add(new TextBlock { Text = "MELDANIX RADIOLAB  •  MELDANIX ELECTRONICS CLASSROOM", FontSize = 21, FontWeight = FontWeights.Bold, Foreground = ink });
        header.Children.Add(new TextBlock { Text = "CHAPTER 5 — ANTENNAS AND TRANSMISSION LINES  |  Offline reference, spoken lessons and knowledge checks", FontSize = 12, Foreground = ink, Margin = new Thickness(0,4,0,0) });
        var nav = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right }; DockPanel.SetDock(nav, Dock.Bottom); root.Children.Add(nav);
        nav.Children.Add(Btn("◀ PREVIOUS", () => Navigate(-1))); nav.Children.Add(Btn("▶ NEXT LESSON", () => Navigate(1)));
        // READ TO ME and REPEAT both call Speak, so REPEAT restarts the full narration of the
        // current lesson from its beginning.
        nav.Children.Add(Btn("READ TO ME", Speak)); nav.Children.Add(Btn("■ STOP", () => SpeechController.Stop(this)));
        nav.Children.Add(Btn("REPEAT", Speak)); nav.Children.Add(Btn("TEST MY KNOWLEDGE", ShowQuiz));
        // Speech is stopped before the next window opens. The new window takes this window's
        // Owner, so it stays tied to the same parent after this one closes.
        nav.Children.Add(Btn("CHAPTER 6  ▶", () => { SpeechController.Stop(this); new SignalsModulationWindow { Owner = Owner }.Show(); Close(); }));
        nav.Children.Add(Btn("◀  CHAPTER 4", () => { SpeechController.Stop(this); new RadioWavesPropagationWindow { Owner = Owner }.Show(); Close(); }));
        nav.Children.Add(Btn("CLOSE", Close));
        // The left column is fixed at 245 pixels for the search box and index; the star column
        // gives all remaining width to the lesson text.
        var content = new Grid(); content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(245) }); content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); root.Children.Add(content);
        var left = new DockPanel { Margin = new Thickness(0,0,12,0) }; Grid.SetColumn(left,0); content.Children.Add(left);
        search.Margin = new Thickness(0,0,0,8); search.FontSize = 15; search.ToolTip = "Search Chapter 5 topics"; DockPanel.SetDock(search, Dock.Top); left.Children.Add(search);
        // Every keystroke re-runs Filter, so the list narrows as the user types.
        search.TextChanged += (_,_) => Filter();
        // The type pattern skips a null selection, which occurs while ItemsSource is being
        // replaced. The inequality check stops Filter's reselection of the same lesson from
        // reloading it, which would otherwise cut off speech and clear a quiz that is open.
        index.FontSize = 14; index.Background = System.Windows.Media.Brushes.BlanchedAlmond; index.SelectionChanged += (_,_) => { if (index.SelectedItem is Lesson lesson && lesson != current) Load(lesson); }; index.DisplayMemberPath = nameof(Lesson.Title); left.Children.Add(index);
        var right = new DockPanel(); Grid.SetColumn(right,1); content.Children.Add(right);
        var lessonHeader = new StackPanel { Margin = new Thickness(8,0,0,8) }; DockPanel.SetDock(lessonHeader, Dock.Top); right.Children.Add(lessonHeader);
        heading.FontSize = 25; heading.FontWeight = FontWeights.Bold; heading.Foreground = ink; lessonHeader.Children.Add(heading);
        symbol.FontSize = 15; symbol.Foreground = System.Windows.Media.Brushes.DarkGoldenrod; lessonHeader.Children.Add(symbol);
        var viewer = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto }; right.Children.Add(viewer);
        // The scrolling panel stacks, from top to bottom: the body text, the quiz question, the
        // answer buttons, the feedback line and the lesson counter.
        var panel = newStack(); viewer.Content = panel;
        body.FontSize = 15; body.Foreground = ink; body.TextWrapping = TextWrapping.Wrap; body.LineHeight = 24;
        var visualPanel = new StackPanel { Margin = new Thickness(0,0,0,14) };
        // Uniform stretch scales an image to fit inside a 470 by 240 box while keeping its aspect
        // ratio.
        componentImage.Height = 240; componentImage.Width = 470; componentImage.Stretch = Stretch.Uniform; componentImage.HorizontalAlignment = HorizontalAlignment.Left;
        visualPanel.Children.Add(componentImage);
        imageCaption.Foreground = System.Windows.Media.Brushes.SaddleBrown; imageCaption.FontSize = 11; imageCaption.TextWrapping = TextWrapping.Wrap;
        visualPanel.Children.Add(imageCaption);
        panel.Children.Add(body);
        question.FontSize=17;question.FontWeight=FontWeights.SemiBold;question.TextWrapping=TextWrapping.Wrap;question.Margin=new Thickness(0,14,0,8);panel.Children.Add(question);panel.Children.Add(choices);
        feedback.FontSize=14;feedback.TextWrapping=TextWrapping.Wrap;feedback.Margin=new Thickness(0,10,0,8);panel.Children.Add(feedback);
        counter.FontSize=12;counter.Foreground=System.Windows.Media.Brushes.SaddleBrown;counter.Margin=new Thickness(0,10,0,0);panel.Children.Add(counter);
        // This first Filter call runs with an empty search, so it selects index 0, and that
        // selection loads the first lesson. It must come last, after every control it writes to
        // has been set up.
        Filter();
    }

    static StackPanel newStack() => new() { Margin = new Thickness(10,4,18,12) };
    /// <summary>
    /// Wraps the supplied action in a Click handler and applies the shared button styling. The same
    /// helper builds both the navigation buttons and the quiz answer buttons.
    /// </summary>
    static Button Btn(string label, System.Action action) { var b = new Button { Content = label, Margin = new Thickness(3,8,3,3), Padding = new Thickness(8,6,8,6), Background = System.Windows.Media.Brushes.BurlyWood, Foreground = System.Windows.Media.Brushes.Black, FontSize = 12 }; b.Click += (_,_) => action(); return b; }

    /// <summary>
    /// A lesson matches when the trimmed term appears, ignoring case, anywhere in its title,
    /// introduction, principles or radio-use text joined by spaces. The example, experiment,
    /// safety, question and answer text are not searched. For example, "coax" matches the feed-line
    /// lesson through its principles text, and an empty term keeps all lessons.
    /// </summary>
    void Filter()
    {
        var term = search.Text.Trim();
        var visible = Lessons.Where(l => term.Length == 0 || (l.Title + " " + l.Introduction + " " + l.Principles + " " + l.RadioUse).Contains(term, System.StringComparison.OrdinalIgnoreCase)).ToList();
        // The lesson is saved before ItemsSource is replaced, because replacing the source drops
        // the list's selection.
        var keep = current;
        index.ItemsSource = visible;
        // If the current lesson still matches, it is reselected without a reload; otherwise the
        // first match is loaded. When nothing matches, every lesson field is blanked and speech is
        // stopped.
        if (keep != null && visible.Contains(keep)) index.SelectedItem = keep;
        else if (visible.Count > 0) index.SelectedIndex = 0;
        else { current = null; heading.Text = "No matching lessons"; body.Text = "Try another search term."; question.Text = ""; choices.Children.Clear(); symbol.Text = ""; counter.Text = ""; feedback.Text = ""; SpeechController.Stop(this); }
    }

    /// <summary>
    /// Stops speech before showing anything, so narration of the previous lesson does not carry on
    /// over the new text. The body is assembled from six labelled sections separated by blank
    /// lines.
    /// </summary>
    void Load(Lesson lesson)
    {
        SpeechController.Stop(this); current = lesson; quizShown = false;
        heading.Text = lesson.Title; symbol.Text = "Key concept / unit: " + lesson.Symbol;
        componentImage.Source = null; imageCaption.Text = "";
        body.Text = $"WHAT IS IT?\n{lesson.Introduction}\n\nHOW IT WORKS\n{lesson.Principles}\n\nWHY IT IS NEEDED IN RADIO\n{lesson.RadioUse}\n\nWORKED EXAMPLE\n{lesson.Example}\n\nTRY IT YOURSELF\n{lesson.Experiment}\n\nSAFETY NOTE\n{lesson.Safety}";
        question.Text = ""; choices.Children.Clear(); feedback.Text = "";
        // The number is the lesson's position in the full Lessons array, not in the filtered list.
        // For example, Antenna Tuners at array index 9 shows "Lesson 10 of 13" even while a search
        // hides other lessons.
        counter.Text = $"Lesson {System.Array.IndexOf(Lessons,lesson)+1} of {Lessons.Length}   •   Choose TEST MY KNOWLEDGE for a short check.";
    }
    /// <summary>
    /// Adding Lessons.Length before the modulo keeps the index non-negative and wraps at both ends:
    /// from index 0 with step -1, (0 - 1 + 13) % 13 = 12, which is the last lesson. The search is
    /// cleared first so that the full list is back in ItemsSource before next is selected. Setting
    /// SelectedItem then fires the handler that loads next.
    /// </summary>
    void Navigate(int step) { if (current==null) return; var i=System.Array.IndexOf(Lessons,current); var next=Lessons[(i+step+Lessons.Length)%Lessons.Length]; search.Clear(); index.SelectedItem=next; index.ScrollIntoView(next); }
    /// <summary>
    /// The narration covers title, introduction, principles, radio use, example and experiment. The
    /// safety note and the quiz are not read aloud.
    /// </summary>
    void Speak() { if (current==null) return; SpeechController.Speak(this, current.Title + ". " + current.Introduction + " " + current.Principles + " Why it matters in a radio: " + current.RadioUse + " Example: " + current.Example + " Try this: " + current.Experiment); }
    /// <summary>
    /// The answer string is split on '|' into choices labelled A, B, C and so on by position, and a
    /// choice is correct when its zero-based position equals lesson.Correct.
    /// </summary>
    void ShowQuiz()
    {
        if (current==null) return; SpeechController.Stop(this); quizShown=true; var lesson=current;
        question.Text="MELDANIX CLASSROOM ASKS: " + lesson.Question; choices.Children.Clear(); feedback.Text="";
        string[] answers=lesson.Answers.Split('|');
        // answer is a per-iteration copy of i, so each button keeps its own index. The lesson
        // captured with it makes a click do nothing once a different lesson is current.
        for (int i=0;i<answers.Length;i++) { int answer=i; var b=Btn($"{(char)('A'+i)}. {answers[i]}", () => { if(current!=lesson) return; if(answer==lesson.Correct) { feedback.Text="✓ Correct! Well done. MELDANIX says: You understand this concept."; feedback.Foreground=System.Windows.Media.Brushes.DarkGreen; } else { feedback.Text="Not quite. Review the lesson, then try another answer."; feedback.Foreground=System.Windows.Media.Brushes.DarkRed; } }); b.HorizontalAlignment=HorizontalAlignment.Left; choices.Children.Add(b); }
        // Only the question is spoken, not the answer choices.
        SpeechController.Speak(this, lesson.Question);
    }
    /// <summary>
    /// Stops speech whenever the window closes, including closes made through the chapter buttons.
    /// </summary>
    protected override void OnClosed(System.EventArgs e) { SpeechController.Stop(this); base.OnClosed(e); }

    /// <summary>
    /// The array order sets the order of Previous and Next, the starting lesson and the counter
    /// numbers. Each entry passes, in order: title, symbol, introduction, principles, radio use,
    /// example, experiment, safety note, question, '|'-separated answers and the zero-based correct
    /// index. Every entry here has index 0, so the first listed answer is always the correct one.
    /// </summary>
    static readonly Lesson[] Lessons =
    [
        new("Antenna Fundamentals","Antenna Fundamentals","An antenna converts guided RF current into radiated electromagnetic fields, and received fields into terminal voltage.","Antenna dimensions and surroundings determine impedance, radiation pattern, polarization and efficiency.","The receiver antenna supplies a tiny RF voltage to the tuned input.","A 7 MHz half-wave dipole is roughly 20 metres end to end before practical trimming.","Sketch current maxima and voltage maxima on a centre-fed dipole.","Keep antennas and feed lines clear of overhead electrical conductors.","What does a receiving antenna deliver to a receiver?","An RF signal|A 455 kHz IF automatically|Only audio",0),
        new("Dipoles and Quarter-Wave Verticals","Dipoles and Quarter-Wave Verticals","A dipole has two conductors; a quarter-wave vertical uses a return system such as radials.","Resonant physical length depends on conductor thickness, insulation, surroundings and end effects.","Simple wire antennas can receive AM and HF signals.","At 14 MHz a free-space quarter wavelength is about 5.36 m.","Calculate a quarter wavelength using 300 divided by frequency in MHz, then divide by four.","Do not install antennas near power lines.","A quarter-wave vertical usually needs what return system?","Radials or ground plane|A loudspeaker|A diode detector",0),
        new("Antenna Resonance","Antenna Resonance","Resonance occurs when reactive contributions largely cancel at a particular frequency.","A resonant antenna need not have 50 ohms of feed-point resistance; resonance and impedance matching are distinct.","A tuned antenna can transfer more useful signal to a receiver.","A dipole trimmed shorter generally moves its resonance upward in frequency.","Compare calculated and measured resonant frequency on a safe receive-only model.","Never trim a live transmitting antenna.","Resonance guarantees exactly 50 ohms?","No|Yes|Only on AM",0),
        new("Radiation Patterns","Radiation Patterns","A radiation pattern shows how an antenna responds by direction.","Antenna gain describes redistribution of radiation relative to a reference, not creation of energy.","Directional antennas can improve signal-to-interference ratio.","A horizontal half-wave dipole tends to radiate more strongly broadside than off its ends.","Sketch a simplified broadside pattern and identify null directions.","Observe safe distances from energized antennas.","Antenna gain creates new energy?","No|Yes|Only at HF",0),
        new("Polarization and Orientation","Polarization and Orientation","Polarization is defined by the direction of the electric field.","Cross-polarization can cause large losses on direct paths, while reflections can alter polarization.","Vertical AM broadcast antennas often favor vertically polarized ground waves.","Rotating a receive-only antenna may change received signal strength.","Compare horizontal and vertical receiving orientations.","Avoid unsafe rooftop or tower experiments.","Polarization follows the orientation of the…","Electric field|Audio speaker|Battery",0),
        new("Feed Lines and Coaxial Cable","Feed Lines and Coaxial Cable","A feed line carries RF energy between equipment and an antenna.","Coaxial cable has a centre conductor, dielectric and outer shield; its characteristic impedance depends on geometry and materials.","The antenna lead should deliver signal with manageable loss and interference pickup.","A common radio coaxial cable has 50-ohm characteristic impedance.","Identify the centre conductor, dielectric and shield in a cable drawing.","Never connect coax to mains power.","The shield of coaxial cable is…","An outer conductor|A speaker cone|A rectifier",0),
        new("Characteristic Impedance","Characteristic Impedance","Characteristic impedance is a property of a traveling wave on a transmission line.","It is not simply the DC resistance measured with an ohmmeter.","Matching the line to its load can reduce reflections.","A 50-ohm line terminated in 50 ohms ideally has no load reflection.","Contrast DC resistance and RF characteristic impedance.","Use test instruments within their voltage ratings.","Can a DC ohmmeter directly measure 50-ohm characteristic impedance?","No|Yes always|Only at 455 kHz",0),
        new("Standing Waves and SWR","Standing Waves and SWR","Reflected and forward waves combine to form standing-wave patterns.","SWR depends on reflection coefficient magnitude; 1:1 indicates no reflection at the reference plane.","Transmitters benefit from suitable antenna matching; receiving performance involves other factors too.","A 2:1 SWR corresponds to a reflection coefficient magnitude of about one third.","Calculate SWR from (1+|Γ|)/(1-|Γ|) for Γ=0.333.","Never adjust RF connections while transmitting.","An ideal matched load has SWR…","1:1|10:1|Infinite",0),
        new("Baluns and Common-Mode Current","Baluns and Common-Mode Current","A balun helps interface balanced and unbalanced circuits or suppress unwanted common-mode current.","A current choke balun can reduce feed-line radiation without necessarily changing impedance ratio.","Less common-mode pickup may lower interference at the receiver.","A 1:1 current choke can suppress current on the outside of coax.","Draw differential and common-mode current paths.","Use suitable RF-rated components.","A 1:1 current choke primarily helps reduce…","Common-mode current|Audio frequency|Battery drain",0),
        new("Antenna Tuners","Antenna Tuners","An antenna tuner transforms impedance at its location.","It does not automatically eliminate loss on a mismatched feed line or make a short antenna efficient.","A matching network can help a receiver or transmitter interface with a load.","An L network uses reactive components to transform impedance.","Sketch a series inductor and shunt capacitor matching network.","Do not touch components during RF transmission.","A tuner can directly remove every feed-line loss?","No|Yes|Only with AM",0),
        new("Feed-Line Loss and Velocity Factor","Feed-Line Loss and Velocity Factor","Real cables attenuate RF signals and carry waves more slowly than light in vacuum.","Attenuation generally rises with frequency; velocity factor depends on dielectric structure.","Long receive cables can weaken weak signals before amplification.","A cable with velocity factor 0.66 carries waves at about 0.66c.","Estimate delay through 100 m of cable with velocity factor 0.66.","Protect outdoor connections from water ingress.","Velocity factor compares line speed with…","Speed of light in vacuum|Sound speed|Audio volume",0),
        new("Antenna Noise and Reception","Antenna Noise and Reception","The strongest antenna signal is not always the cleanest.","External atmospheric, man-made and galactic noise compete with desired signals; preamplification also amplifies noise.","The AM receiver benefits from suitable placement and reduced local interference.","Moving an indoor antenna away from a switching supply may improve reception.","Compare receive noise near and far from a power adapter.","Keep receive wiring away from mains wiring.","A preamplifier removes all external noise?","No|Yes|Only at night",0),
        new("Antenna Safety and Grounding","Antenna Safety and Grounding","Antenna systems require mechanical, electrical and RF safety planning.","Lightning protection, bonding, weatherproofing and clearances are distinct from the RF signal return path.","Safe station installation protects people and equipment.","An outdoor antenna installation may require a bonded lightning arrestor and local-code compliance.","Draw a safe conceptual route for coax entry and protective bonding.","Never install antennas near power lines; consult qualified installers and applicable codes.","RF ground and lightning protection are exactly the same?","No|Yes|Only for dipoles",0)
    ];

    /// <summary>
    /// Maps a component name to an image file name and the caption text shown with it.
    /// </summary>
    static readonly Dictionary<string, (string File, string Caption)> ComponentVisuals = new()
    {
        ["Diodes"] = ("meldanix_diodes_photo.png", "User-supplied photograph — diode types"), ["Integrated Circuits"] = ("meldanix_ic_photo.png", "User-supplied photograph — integrated circuit packages"),
        ["Potentiometers"] = ("meldanix_potentiometer_photo.png", "User-supplied photograph — rotary potentiometer"),
        ["Antennas"] = ("antenna_yagi_user.png", "Actual component photograph"), ["Speakers"] = ("speaker.png", "Component illustration (photograph not yet available)"),
        ["Resistors"] = ("resistor_reference.png", "User-supplied component reference photograph"), ["Capacitors"] = ("capacitor_types_reference.jpg", "User-supplied component reference photograph"),
        ["Variable Capacitors"] = ("variable_capacitors_reference.jpg", "User-supplied component reference photograph"), ["Inductors"] = ("inductor_types_reference.jpg", "User-supplied component reference photograph"),
        ["LEDs"] = ("meldanix_leds_photo.png", "User-supplied photograph — LEDs"), ["Switches and Connectors"] = ("meldanix_switches_photo.png", "User-supplied photograph — switch types"), ["Transistors"] = ("meldanix_transistors_photo.png", "User-supplied photograph — transistor packages"),
        ["Transformers"] = ("meldanix_transformers_photo.png", "User-supplied watermarked transformer reference — not for redistribution")
    };
    /// <summary>
    /// Because Lesson is a record, Contains, IndexOf and != compare lessons by value, not by
    /// reference. This only tells entries apart because no two entries share all eleven values, and
    /// here every title is different.
    /// </summary>
    sealed record Lesson(string Title, string Symbol, string Introduction, string Principles, string RadioUse, string Example, string Experiment, string Safety, string Question, string Answers, int Correct);
}
