/*
 * Shows a chapter of offline electronics lessons in a WPF window: a searchable list on the left,
 * and the selected lesson's text, a multiple-choice check and read-aloud controls on the right.
 * Lessons are fixed records in a static array. Filter rebuilds the list from the search box, and
 * selecting an item calls Load, which resets the page. Navigate, Speak and ShowQuiz all act on the
 * single current lesson and do nothing when none is selected. Each path that changes or leaves the
 * lesson stops speech first, so one lesson's audio never plays over another lesson or after the
 * window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RenneRen;

public sealed class FrequencyWaveformsWindow : Window
{
    /// <summary>
    /// Answers holds the choices separated by '|', and Correct is a zero-based index into that
    /// split list. Every lesson shown here lists its right answer first with Correct 0, so
    /// reordering the answer text requires changing Correct to match.
    /// </summary>
    private sealed record Lesson(string Title, string Symbol, string Introduction, string Principles, string RadioUse, string Example, string Experiment, string Safety, string Question, string Answers, int Correct);
    /// <summary>
    /// Array order sets lesson numbering, PREVIOUS/NEXT order and the first lesson shown. Identity
    /// matters too: Load and Navigate find a lesson's position with Array.IndexOf, which uses
    /// record equality.
    /// </summary>
    private static readonly Lesson[] Lessons = new[]{
new Lesson("Frequency and Hertz","f • Hz","Frequency counts how many complete cycles occur per second. It applies to audio tones, alternating current and radio carriers.","One hertz is one cycle per second. 1 kHz = 1,000 Hz; 1 MHz = 1,000,000 Hz. A radio dial reports carrier frequency, not audio pitch.","AM broadcast stations occupy frequencies around hundreds to thousands of kilohertz.","A 1,000 Hz tone completes one thousand cycles every second.","Count ten periods in an oscilloscope trace and divide by the elapsed time.","Keep oscilloscope input voltages within rated limits.","One megahertz equals how many hertz?","1,000,000|1,000|100",0),
new Lesson("Period and Time","T • seconds","Period is the time needed for one complete repetition of a periodic waveform.","T = 1/f and f = 1/T. A high-frequency signal has a short period. Period and frequency are reciprocal quantities.","A 455 kHz IF signal repeats approximately every 2.20 microseconds.","For 1 kHz, T = 1/1000 second = 1 millisecond.","Measure two adjacent peaks and compare measured period with 1/f.","Avoid probing live mains signals.","The period of a 2 kHz waveform is…","0.5 ms|2 ms|5 ms",0),
new Lesson("Amplitude and Signal Level","Vpeak • Vrms","Amplitude describes the size of a changing signal relative to a reference level. Larger voltage amplitude does not necessarily mean higher frequency.","Peak amplitude is measured from zero to an extreme. Peak-to-peak is the difference between extremes. For a pure sine wave, Vrms = Vpeak/√2.","Weak antenna signals may be microvolts, while amplified audio signals may be volts.","A sine wave of 2 V peak is 4 V peak-to-peak and about 1.41 V RMS.","Change signal-generator amplitude while keeping frequency fixed.","Do not exceed an amplifier or instrument input rating.","A sine wave of 3 V peak has peak-to-peak voltage…","6 V|3 V|1.5 V",0),
new Lesson("Sine Waves","sin(2πft)","A sine wave is a smooth periodic waveform containing one ideal frequency component.","v(t) = A sin(2πft + φ). A is amplitude, f frequency, t time and φ phase. A pure sine wave has no harmonics.","An ideal unmodulated radio carrier and a single audio test tone are often modeled as sine waves.","A 1 kHz sine wave has a 1 ms period, regardless of its amplitude.","Sketch one sine-wave period and mark positive peak, zero crossings and negative peak.","Use a low-voltage function generator for physical experiments.","A pure sine wave contains…","One frequency|Only odd harmonics|Every possible frequency",0),
new Lesson("Square and Pulse Waves","Duty cycle • %","A square wave switches between two levels; a pulse train may have unequal high and low times.","Duty cycle = on-time/period × 100%. An ideal 50% square wave contains odd harmonics. Real edges are finite and bandwidth-limited.","Digital clocks and control lines in modern radios often use pulse-like waveforms.","A 1 ms period with 0.25 ms high time has 25% duty cycle.","Change a simulated pulse duty cycle and inspect its spectrum.","Fast edges can create interference; use proper shielding and grounding.","A 0.2 ms high pulse in a 1 ms period has duty cycle…","20%|50%|80%",0),
new Lesson("Phase and Phase Difference","φ • degrees","Phase identifies where a periodic waveform is within its cycle. Two signals at the same frequency can be shifted relative to one another.","One cycle equals 360 degrees or 2π radians. A time delay Δt corresponds to phase shift 360° × Δt/T for a single-frequency sinusoid.","Phase matters in mixers, filters, antenna arrays, quadrature detectors and SDR processing.","A quarter-period delay corresponds to 90 degrees.","Draw two equal-frequency sine waves offset by one-quarter period.","Check instrument ground connections before comparing signals.","A half-period shift equals…","180°|90°|45°",0),
new Lesson("Wavelength and Propagation","λ • metres","Wavelength is the distance a wave travels during one complete cycle.","λ = v/f. In free space electromagnetic waves travel near 300 million metres per second, so λ in metres ≈ 300/f in MHz.","Antenna dimensions often relate to fractions of a radio wavelength.","At 7.1 MHz, free-space wavelength is about 42.3 metres.","Calculate wavelengths for AM broadcast and amateur HF frequencies.","Keep experimental antennas clear of power lines.","At 10 MHz, free-space wavelength is approximately…","30 m|300 m|3 m",0),
new Lesson("Resonance and LC Tuning","f₀ • resonance","Resonance occurs when a system responds strongly at a characteristic frequency. In an ideal LC circuit, inductive and capacitive reactances cancel.","f₀ = 1/(2π√(LC)). Increasing either L or C lowers resonance frequency. Real losses limit the response and determine Q.","The RF tuner selects a station; IF filters select the chosen intermediate frequency.","For L = 100 µH and C = 100 pF, f₀ is approximately 1.59 MHz.","Vary capacitance in an LC calculator and observe the resonant-frequency change.","Real coils and capacitors have voltage and current limits.","Doubling capacitance makes resonance frequency…","Decrease|Increase|Remain constant",0),
new Lesson("Harmonics and Spectra","n × f₀","Harmonics are frequency components at integer multiples of a fundamental frequency. A spectrum shows how signal energy is distributed across frequencies.","A 1 kHz fundamental may have harmonics at 2, 3, 4 kHz and beyond. Nonlinear distortion can generate harmonics and mixing products.","Harmonics can cause unwanted emissions; filtering suppresses them.","A 2 kHz tone has its third harmonic at 6 kHz.","Compare spectra of sine and square waves at equal fundamental frequency.","Do not transmit unfiltered experimental RF signals.","The third harmonic of 5 kHz is…","15 kHz|8 kHz|1.67 kHz",0),
new Lesson("Filters and Bandwidth","BW • Hz","A filter passes some frequencies and attenuates others. Bandwidth describes the width of a frequency range under a specified measurement convention.","Low-pass, high-pass, band-pass and band-stop filters have different frequency responses. For many filters, bandwidth is measured between −3 dB points.","An AM IF filter must pass carrier and useful sidebands while rejecting nearby stations.","A band-pass filter with −3 dB edges at 450 and 460 kHz has 10 kHz bandwidth.","Sketch a band-pass response and mark center frequency and −3 dB edges.","Do not assume narrowest bandwidth always gives best audio fidelity.","Bandwidth from 450 to 460 kHz equals…","10 kHz|455 kHz|910 kHz",0),
new Lesson("Decibels and Gain","dB • ratio","The decibel is a logarithmic way to express a ratio of powers or, with equal impedance, voltages.","Power gain in dB = 10 log₁₀(Pout/Pin). Voltage gain in dB = 20 log₁₀(Vout/Vin) when impedance conditions permit. +3 dB is about double power; +6 dB about double voltage.","Receiver gain, filter attenuation, S-meter estimates and noise figures are commonly expressed in dB.","A tenfold power increase corresponds to +10 dB.","Compare gain in linear ratios and decibels for 2×, 10× and 100× power.","dB values are ratios; dBm specifies power relative to 1 mW.","A 10× power ratio corresponds to…","10 dB|20 dB|3 dB",0),
new Lesson("AM Carriers and Sidebands","fc ± fm","Amplitude modulation varies carrier amplitude with audio information. For a single audio tone, sidebands appear above and below the carrier.","A carrier at fc modulated by fm produces components at fc, fc−fm and fc+fm for ordinary sinusoidal AM. Frequency conversion translates the carrier and sidebands together.","This explains why the 455 kHz IF still contains the received station’s audio modulation.","A 1,000 kHz AM carrier with 1 kHz audio has sidebands at 999 and 1,001 kHz; after conversion to 455 kHz they lie at 454 and 456 kHz.","Draw the three spectral lines before and after a frequency conversion.","Keep experiments receive-only unless appropriately licensed and equipped.","The upper sideband of a 455 kHz carrier modulated at 2 kHz is…","457 kHz|453 kHz|455 kHz",0),
new Lesson("Mixing and Intermediate Frequency","|fLO − fRF|","A nonlinear mixer combines an incoming radio signal with a local oscillator and creates sum and difference frequencies. The IF filter selects the desired conversion product.","For high-side injection, fLO = fRF + fIF. The local oscillator tracks the tuned station; the IF filter stays at a fixed frequency. Mixer outputs can include unwanted products.","In our educational AM receiver, stations are converted to 455 kHz while their AM sidebands and audio information remain intact.","For a 1,000 kHz station and 455 kHz IF, set the local oscillator to 1,455 kHz. The difference is 455 kHz.","Calculate oscillator frequencies for 600, 1,000 and 1,500 kHz stations using a 455 kHz IF.","A real receiver also needs RF filtering to reject image responses.","For 800 kHz RF and 455 kHz IF, high-side LO is…","1,255 kHz|455 kHz|345 kHz",0)};
    /// <summary>
    /// The image control and its caption are reset to empty by each Load call.
    /// </summary>
    private readonly System.Windows.Controls.Image componentImage = new();
    private readonly System.Windows.Controls.TextBlock imageCaption = new();
    /// <summary>
    /// Maps a component name to an image file name and the caption to show with it. The keys are
    /// matched exactly, case included.
    /// </summary>
    private static readonly Dictionary<string,(string File,string Caption)> ComponentVisuals = new(){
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
        ["Transformers"] = ("meldanix_transformers_photo.png", "User-supplied watermarked transformer reference — not for redistribution"),
    };
    /// <summary>
    /// Displays each Lesson through its Title. Filter replaces its ItemsSource, and a change of
    /// selection drives Load.
    /// </summary>
    private readonly ListBox index = new();
    private readonly TextBox search = new();
    /// <summary>
    /// These text blocks make up the lesson page. Load and Filter overwrite all of them, so none
    /// keeps state between lessons.
    /// </summary>
    private readonly TextBlock heading = new(), symbol=new(), body=new(), question=new(), feedback=new(), counter=new();
    private readonly StackPanel choices = new();
    /// <summary>
    /// current is null only when the search matches nothing. Every action that uses it returns
    /// early in that case.
    /// </summary>
    private Lesson? current; private bool quizShown;
    private readonly Brush ink = new SolidColorBrush(Color.FromRgb(76,48,27));

    /// <summary>
    /// Builds the layout in code, then calls Filter at the end. That call fills the list and
    /// selects the first lesson, and the SelectionChanged handler turns that selection into the
    /// first Load.
    /// </summary>
    public FrequencyWaveformsWindow()
    {
        Title = "MELDANIX Electronics Classroom — Chapter 3: Frequency and Waveforms";
        Width = 1050; Height = 760; MinWidth = 750; MinHeight = 540; WindowStartupLocation = WindowStartupLocation.CenterOwner;
        Background = new SolidColorBrush(Color.FromRgb(244,230,199));
        // The DockPanel gives the last child added the remaining space. The header and button row
        // are docked and added before the split grid so the grid fills the middle.
        var root = new DockPanel{ Margin=new Thickness(16) }; Content=root;
        var top = new StackPanel{ Margin=new Thickness(0,0,0,12) }; DockPanel.SetDock(top,Dock.Top); root.Children.Add(top);
        top.Children.Add(new TextBlock{ Text="MELDANIX RADIOLAB  •  MELDANIX ELECTRONICS CLASSROOM", FontSize=21, FontWeight=FontWeights.Bold, Foreground=ink});
        top.Children.Add(new TextBlock{ Text="CHAPTER 3 — FREQUENCY AND WAVEFORMS  |  Offline reference, spoken lessons and knowledge checks", FontSize=12, Foreground=ink, Margin=new Thickness(0,4,0,0)});
        var buttons=new StackPanel{Orientation=Orientation.Horizontal,HorizontalAlignment=HorizontalAlignment.Right}; DockPanel.SetDock(buttons,Dock.Bottom); root.Children.Add(buttons);
        // Navigate wraps around, so PREVIOUS from the first lesson goes to the last and NEXT from
        // the last goes to the first.
        buttons.Children.Add(Btn("◀ PREVIOUS",()=>Navigate(-1)));
        buttons.Children.Add(Btn("▶ NEXT LESSON",()=>Navigate(1)));
        // READ TO ME and REPEAT share one action. Each call restarts narration of the whole
        // current lesson.
        buttons.Children.Add(Btn("READ TO ME",Speak));
        buttons.Children.Add(Btn("■ STOP",()=>SpeechController.Stop(this)));
        buttons.Children.Add(Btn("REPEAT",Speak));
        buttons.Children.Add(Btn("TEST MY KNOWLEDGE",ShowQuiz));
        // Speech is stopped before the window closes. The next chapter window takes the same
        // Owner, so CenterOwner places it over the same parent as this one.
        buttons.Children.Add(Btn("◀  CHAPTER 2",()=>{SpeechController.Stop(this); new ElectricityFundamentalsWindow{Owner=Owner}.Show(); Close();}));
        buttons.Children.Add(Btn("CHAPTER 4  ▶",()=>{SpeechController.Stop(this); new RadioWavesPropagationWindow{Owner=Owner}.Show(); Close();}));
        buttons.Children.Add(Btn("CLOSE",Close));
        // The lesson list gets a fixed 245-pixel column, and the lesson page takes all remaining
        // width.
        var split=new Grid(); split.ColumnDefinitions.Add(new ColumnDefinition{Width=new GridLength(245)}); split.ColumnDefinitions.Add(new ColumnDefinition{Width=new GridLength(1,GridUnitType.Star)}); root.Children.Add(split);
        var left=new DockPanel{Margin=new Thickness(0,0,12,0)}; Grid.SetColumn(left,0); split.Children.Add(left);
        // Every keystroke re-runs Filter immediately. There is no delay or separate search button.
        search.Margin=new Thickness(0,0,0,8); search.FontSize=15; search.ToolTip="Search Chapter 3 topics"; DockPanel.SetDock(search,Dock.Top); left.Children.Add(search); search.TextChanged+=(_,_)=>Filter();
        // The l!=current check stops a reload when Filter re-selects the lesson already shown. A
        // reload would stop speech and clear an open quiz. A null selection, which occurs briefly
        // while ItemsSource is replaced, fails the pattern and is ignored.
        index.FontSize=14; index.Background=Brushes.BlanchedAlmond; index.SelectionChanged+=(_,_)=>{if(index.SelectedItem is Lesson l&&l!=current)Load(l);};index.DisplayMemberPath="Title"; left.Children.Add(index);
        var main=new DockPanel(); Grid.SetColumn(main,1); split.Children.Add(main);
        var head=new StackPanel{Margin=new Thickness(8,0,0,8)}; DockPanel.SetDock(head,Dock.Top); main.Children.Add(head);
        heading.FontSize=25;heading.FontWeight=FontWeights.Bold;heading.Foreground=ink; head.Children.Add(heading);
        symbol.FontSize=15;symbol.Foreground=Brushes.DarkGoldenrod; head.Children.Add(symbol);
        // As the last child of main, the scroll viewer fills the space below the heading, so long
        // lesson text scrolls while the title stays fixed.
        var scroll=new ScrollViewer{VerticalScrollBarVisibility=ScrollBarVisibility.Auto}; main.Children.Add(scroll);
        var stack=newStack(); scroll.Content=stack;
        body.FontSize=15;body.Foreground=ink;body.TextWrapping=TextWrapping.Wrap;body.LineHeight=24; 
        var imagePanel=new StackPanel{Margin=new Thickness(0,0,0,14)};
        // Uniform stretch fits the picture inside 470×240 without distorting its aspect ratio.
        componentImage.Height=240; componentImage.Width=470; componentImage.Stretch=System.Windows.Media.Stretch.Uniform; componentImage.HorizontalAlignment=HorizontalAlignment.Left; imagePanel.Children.Add(componentImage);
        imageCaption.Foreground=Brushes.SaddleBrown; imageCaption.FontSize=11; imageCaption.TextWrapping=TextWrapping.Wrap; imagePanel.Children.Add(imageCaption);
        stack.Children.Add(body);
        // The question, choices, feedback and counter sit below the body in the same scrolling
        // stack. They stay empty until ShowQuiz fills them.
        question.FontSize=17;question.FontWeight=FontWeights.SemiBold;question.TextWrapping=TextWrapping.Wrap;question.Margin=new Thickness(0,14,0,8);stack.Children.Add(question);
        stack.Children.Add(choices); feedback.FontSize=14; feedback.TextWrapping=TextWrapping.Wrap; feedback.Margin=new Thickness(0,10,0,8);stack.Children.Add(feedback);
        counter.FontSize=12;counter.Foreground=Brushes.SaddleBrown;counter.Margin=new Thickness(0,10,0,0);stack.Children.Add(counter);
        Filter();
    }
    private static StackPanel newStack()=>new(){Margin=new Thickness(10,4,18,12)};
    /// <summary>
    /// Wraps a parameterless action in a Click handler so every button in the window shares one
    /// style.
    /// </summary>
    private static Button Btn(string label,Action action){var b=new Button{Content=label,Margin=new Thickness(3,8,3,3),Padding=new Thickness(8,6,8,6),Background=Brushes.BurlyWood,Foreground=Brushes.Black,FontSize=12};b.Click+=(_,_)=>action();return b;}
    /// <summary>
    /// Matching is a case-insensitive substring test on the title, introduction, principles and
    /// radio-use text only, so words found only in the example, experiment or safety text do not
    /// match. For example, "khz" matches the first lesson through "1 kHz" in its principles. A
    /// blank or all-space term keeps all 13 lessons. The shown lesson stays selected if it is still
    /// in the results; otherwise the first match is selected. With no matches, the page is blanked,
    /// current becomes null and speech stops.
    /// </summary>
    private void Filter(){string term=search.Text.Trim();var items=Lessons.Where(l=>term.Length==0||(l.Title+" "+l.Introduction+" "+l.Principles+" "+l.RadioUse).Contains(term,StringComparison.OrdinalIgnoreCase)).ToList();var current=this.current;index.ItemsSource=items;if(current!=null&&items.Contains(current))index.SelectedItem=current;else if(items.Count>0)index.SelectedIndex=0;else{this.current=null;heading.Text="No matching lessons";body.Text="Try another search term.";question.Text="";choices.Children.Clear();symbol.Text="";counter.Text="";feedback.Text="";SpeechController.Stop(this);}}
    /// <summary>
    /// Stops narration before switching lessons so old audio never plays over new text. The quiz
    /// area is cleared because its buttons belong to the previous lesson. The counter counts from
    /// the full array, not the filtered list, so the phase lesson always reads "Lesson 6 of 13"
    /// whatever the search shows.
    /// </summary>
    private void Load(Lesson lesson){SpeechController.Stop(this);current=lesson;quizShown=false; heading.Text=lesson.Title;symbol.Text="Key concept / unit: "+lesson.Symbol; componentImage.Source=null; imageCaption.Text="";body.Text="WHAT IS IT?\n"+lesson.Introduction+"\n\nHOW IT WORKS\n"+lesson.Principles+"\n\nWHY IT IS NEEDED IN RADIO\n"+lesson.RadioUse+"\n\nWORKED EXAMPLE\n"+lesson.Example+"\n\nTRY IT YOURSELF\n"+lesson.Experiment+"\n\nSAFETY NOTE\n"+lesson.Safety;question.Text="";choices.Children.Clear();feedback.Text="";counter.Text="Lesson "+(Array.IndexOf(Lessons,lesson)+1)+" of "+Lessons.Length+"   •   Choose TEST MY KNOWLEDGE for a short check.";}
    /// <summary>
    /// Adding Lessons.Length keeps the index non-negative before the modulo. For the first lesson
    /// with step -1, (0-1+13)%13 = 12 selects the last lesson. This holds only while |step| ≤
    /// Lessons.Length. The search is cleared first so the target is in the list. Setting
    /// SelectedItem then raises SelectionChanged, which calls Load.
    /// </summary>
    private void Navigate(int step){if(current==null)return;int i=Array.IndexOf(Lessons,current);var lesson=Lessons[(i+step+Lessons.Length)%Lessons.Length];search.Clear();index.SelectedItem=lesson;index.ScrollIntoView(lesson);} 
    /// <summary>
    /// The spoken text includes the introduction, principles, radio use, example and experiment,
    /// but not the safety note or quiz. The current lesson is read when the button is pressed, so
    /// narration matches the page at that moment.
    /// </summary>
    private void Speak(){if(current==null)return;SpeechController.Speak(this,current.Title+". "+current.Introduction+" "+current.Principles+" Why it matters in a radio: "+current.RadioUse+" Example: "+current.Example+" Try this: "+current.Experiment);}
    /// <summary>
    /// Splitting Answers on '|' gives the choices, labelled A, B, C by adding the index to 'A'.
    /// Copying i into answer gives each button's closure its own index; capturing the loop variable
    /// would leave every button with the final count. Clicks are ignored once current no longer
    /// refers to the lesson the buttons were built for. Only the question is spoken, not the
    /// choices. Pressing the button again rebuilds the choices and clears any feedback.
    /// </summary>
    private void ShowQuiz(){if(current==null)return;SpeechController.Stop(this);quizShown=true;var lesson=current;question.Text="MELDANIX CLASSROOM ASKS: "+lesson.Question;choices.Children.Clear();feedback.Text="";var options=lesson.Answers.Split('|');for(int i=0;i<options.Length;i++){int answer=i;var b=Btn($"{(char)('A'+i)}. {options[i]}",()=>{if(current!=lesson)return;if(answer==lesson.Correct){feedback.Text="✓ Correct! Well done. MELDANIX says: You understand this concept.";feedback.Foreground=Brushes.DarkGreen;}else{feedback.Text="Not quite. Review the lesson, then try another answer.";feedback.Foreground=Brushes.DarkRed;}});b.HorizontalAlignment=HorizontalAlignment.Left;choices.Children.Add(b);}SpeechController.Speak(this,lesson.Question);}
    /// <summary>
    /// Stops speech tied to this window when it closes, including closes from the chapter buttons.
    /// The base call still raises the Closed event.
    /// </summary>
    protected override void OnClosed(EventArgs e){SpeechController.Stop(this);base.OnClosed(e);}
}
