/*
 * A WPF window that presents a fixed set of test-equipment lessons as a searchable list beside a
 * detail pane, with spoken narration and a one-question multiple-choice check for each lesson.
 * Typing in the search box runs Filter, which replaces the list's items. A change of list
 * selection runs Load, which renders the chosen lesson and resets the quiz area. Navigation steps
 * circularly through the full lesson array and goes through the list selection, so Load stays the
 * single place that switches lessons. Every action reads the shared field current and does nothing
 * while it is null. Speech is stopped whenever the lesson changes, a quiz starts, the list
 * empties, or the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace RenneRen;
public sealed class TestEquipmentWindow : Window
{
    /// <summary>
    /// Answers holds every choice in one string separated by '|', and Correct is the zero-based
    /// index into that split. Record equality compares values, which is what the list guard,
    /// items.Contains and Array.IndexOf use; no two lessons here are equal, since every title
    /// differs.
    /// </summary>
    sealed record Lesson(string Title, string Symbol, string Introduction, string Principles, string RadioUse, string Example, string Experiment, string Safety, string Question, string Answers, int Correct);
    /// <summary>
    /// Array order sets the "Lesson n of N" counter and the order Navigate walks; in every entry
    /// below, Correct is 0, so the first listed answer is the right one.
    /// </summary>
    static readonly Lesson[] Lessons =
    [
    new("Reading a Circuit Diagram","Reading a Circuit Diagram","A schematic shows electrical connections and component functions rather than physical placement.","Symbols, node labels and reference designators help trace paths.","Reading diagrams helps locate missing RF, IF or audio signals.","A junction dot usually marks wires electrically connected.","Trace a signal from input to output on a simple schematic.","Disconnect power before changing connections.","A schematic primarily shows…","Electrical connectivity|Actual cabinet dimensions|Only component colors",0),
    new("Multimeter Basics","Multimeter Basics","A multimeter measures voltage, current and resistance using different modes.","Voltage is measured in parallel; current normally requires a series connection; resistance tests need unpowered circuits.","DC voltage checks help diagnose receiver power faults.","A 9 V battery should read near 9 V on an appropriate DC range.","Identify meter lead positions for voltage and current modes.","Never measure resistance on a powered circuit.","Voltage is normally measured…","Across two points|Only in series|By shorting the supply",0),
    new("Measuring DC Voltage","Measuring DC Voltage","Voltage is a potential difference between two points.","A meter reports the difference between its probes; polarity determines sign.","Receiver stages require correct supply voltage.","A node at 5 V relative to ground reads +5 V with red lead on node.","Sketch probe placement for measuring supply voltage.","Use appropriate meter category and voltage rating.","A voltmeter is placed…","In parallel|As a short across mains|Only in series",0),
    new("Measuring Current Safely","Measuring Current Safely","Current measurement often requires opening the circuit and inserting a meter in series.","The meter current input has low resistance; incorrect placement can short a power source.","Current draw can reveal a stalled or overloaded receiver stage.","A 100 mA circuit current is 0.1 A.","Convert milliamps to amps on paper.","Never place a meter in current mode directly across a battery or supply.","A meter in current mode across a battery can…","Cause a dangerous short|Measure resistance safely|Act as a speaker",0),
    new("Resistance and Continuity","Resistance and Continuity","An ohmmeter applies a small test signal to estimate resistance.","Parallel circuit paths can change in-circuit readings; continuity checks identify low-resistance connections.","A broken wire or bad connector can stop a signal path.","Two 1 kΩ resistors in parallel measure about 500 Ω if isolated.","Calculate series and parallel resistance.","Power off and discharge capacitors before resistance tests.","Resistance testing requires the circuit to be…","Unpowered|Transmitting|At maximum gain",0),
    new("Oscilloscope Fundamentals","Oscilloscope Fundamentals","An oscilloscope displays voltage versus time.","Vertical scale sets volts per division; horizontal scale sets seconds per division; triggering stabilizes traces.","Scopes reveal RF, IF and audio waveforms within their bandwidth limits.","A 1 ms period corresponds to a 1 kHz signal.","Calculate frequency from period on a drawn trace.","Observe probe voltage and grounding limits.","An oscilloscope horizontal axis normally represents…","Time|Resistance|Antenna height",0),
    new("Probe Loading and Grounding","Probe Loading and Grounding","A probe changes the circuit it measures through its input impedance and capacitance.","A 10× probe generally reduces capacitive loading compared with many 1× configurations.","Sensitive RF tuning can shift if probed carelessly.","Extra probe capacitance can detune a resonant LC circuit.","Compare conceptual 1× and 10× probe loading.","Never clip an earth-grounded scope probe to live mains.","Probe capacitance can change…","RF tuning|The speed of light|Speaker cone size",0),
    new("Signal Generator","Signal Generator","A signal generator provides controlled test waveforms at known frequencies and levels.","A modulated RF generator can simulate a radio station for receiver testing.","Injecting a small 455 kHz AM signal can help check the IF and detector chain.","A 455 kHz carrier modulated at 1 kHz simulates an IF test signal.","Choose a safe test frequency and modulation on paper.","Never overdrive receiver inputs or connect incompatible grounds.","An RF generator can provide…","A known test carrier|Only DC resistance|An antenna tower",0),
    new("Spectrum Analyzer","Spectrum Analyzer","A spectrum analyzer displays signal level against frequency.","It helps reveal carriers, sidebands, harmonics and unwanted signals.","A receiver design can be checked for oscillator and mixer products.","A 1 MHz AM signal with a 2 kHz tone shows components near 998, 1000 and 1002 kHz.","Sketch a carrier and two sidebands.","Protect analyzer inputs from excess RF power.","The horizontal axis of a spectrum analyzer is usually…","Frequency|Time only|Current only",0),
    new("Signal Tracing","Signal Tracing","Signal tracing checks each stage from input to output to locate a failure.","Compare expected and observed waveforms at known test points.","A working IF but absent audio suggests detector or audio-stage trouble.","If 455 kHz IF is present at detector input but audio is absent, investigate the detector.","Write a stage-by-stage test checklist.","Use power-off precautions before moving leads.","Signal tracing follows the…","Signal path|Paint color|Cabinet dimensions",0),
    new("Diagnosing Silence","Diagnosing Silence","A silent receiver can result from missing power, disconnected speaker, wrong tuning or failed signal stage.","Start with simple non-invasive checks, then isolate sections systematically.","RadioLab students can inspect module placement and connection paths.","A disconnected audio amplifier output can prevent speaker sound even when RF is received.","List five checks before replacing any part.","Never bypass safety protection to force a circuit to work.","Best first troubleshooting approach?","Check power and connections|Replace every part|Increase RF power",0),
    new("Diagnosing Distortion","Diagnosing Distortion","Distortion can come from overload, incorrect bias, overmodulation or poor detection time constants.","Compare waveforms before and after each stage to identify where shape changes.","An AM receiver may distort strong stations if gain is excessive.","An envelope detector with an unsuitable RC constant may distort recovered audio.","Compare a clean sine wave and a clipped waveform.","Keep volume and test levels safe.","Clipping commonly indicates…","Overload or insufficient headroom|Perfect linearity|No input",0),
    new("Troubleshooting Workflow","Troubleshooting Workflow","A repeatable process records symptoms, expected results, tests and conclusions.","Change one variable at a time and retest to distinguish causes from coincidences.","RadioLab workbench experiments are easier to understand when findings are documented.","A fault log records test point, expected frequency and observed waveform.","Create a simple troubleshooting table for RF, IF and audio stages.","Power down before changing wiring and observe equipment ratings.","Best practice when diagnosing a fault?","Change one variable at a time|Change everything at once|Ignore measurements",0)
];
    /// <summary>
    /// Maps a component category name to an image file name and the credit text meant for the
    /// caption under componentImage.
    /// </summary>
    static readonly Dictionary<string,(string File,string Credit)> ComponentVisuals = new()
    {
        ["Diodes"] = ("meldanix_diodes_photo.png","User-supplied photograph — diode types"),
        ["Integrated Circuits"] = ("meldanix_ic_photo.png","User-supplied photograph — integrated circuit packages"),
        ["Potentiometers"] = ("meldanix_potentiometer_photo.png","User-supplied photograph — rotary potentiometer"),
        ["Antennas"] = ("antenna_yagi_user.png","Actual component photograph"),
        ["Speakers"] = ("speaker.png","Component illustration (photograph not yet available)"),
        ["Resistors"] = ("resistor_reference.png","User-supplied component reference photograph"),
        ["Capacitors"] = ("capacitor_types_reference.jpg","User-supplied component reference photograph"),
        ["Variable Capacitors"] = ("variable_capacitors_reference.jpg","User-supplied component reference photograph"),
        ["Inductors"] = ("inductor_types_reference.jpg","User-supplied component reference photograph"),
        ["LEDs"] = ("meldanix_leds_photo.png","User-supplied photograph — LEDs"),
        ["Switches and Connectors"] = ("meldanix_switches_photo.png","User-supplied photograph — switch types"),
        ["Transistors"] = ("meldanix_transistors_photo.png","User-supplied photograph — transistor packages"),
        ["Transformers"] = ("meldanix_transformers_photo.png","User-supplied watermarked transformer reference — not for redistribution")
    };
/// <summary>
/// Load clears both the image source and its caption every time a lesson is shown.
/// </summary>
readonly Image componentImage=new();
readonly TextBlock imageCaption=new();
/// <summary>
/// Shows each lesson by Title through DisplayMemberPath; Filter replaces its ItemsSource rather
/// than editing the items.
/// </summary>
readonly ListBox index=new();
readonly TextBox search=new();
readonly TextBlock heading=new();
readonly TextBlock symbol=new();
readonly TextBlock body=new();
/// <summary>
/// The question, choices and feedback elements stay empty until ShowQuiz fills them; Load and an
/// empty search result clear them again.
/// </summary>
readonly TextBlock question=new();
readonly TextBlock feedback=new();
readonly TextBlock counter=new();
readonly StackPanel choices=new();
readonly Brush ink=new SolidColorBrush(Color.FromRgb(76,48,27));
/// <summary>
/// current is null before the first Filter and whenever the search matches nothing; quizShown
/// becomes true in ShowQuiz and false again in Load.
/// </summary>
Lesson? current; bool quizShown;
/// <summary>
/// The layout is built in code; header and button bar are docked first because the last child of a
/// DockPanel fills the remaining space, which must be the grid.
/// </summary>
public TestEquipmentWindow()
{
Title="MELDANIX Electronics Classroom — Chapter 8: Test Equipment and Troubleshooting"; Width=1050; Height=760; MinWidth=750; MinHeight=540;
WindowStartupLocation=WindowStartupLocation.CenterOwner; Background=new SolidColorBrush(Color.FromRgb(244,230,199));
var root=new DockPanel{Margin=new Thickness(16)}; Content=root;
var header=new StackPanel{Margin=new Thickness(0,0,0,12)}; DockPanel.SetDock(header,Dock.Top); root.Children.Add(header);
header.Children.Add(new TextBlock{Text="MELDANIX RADIOLAB  •  MELDANIX ELECTRONICS CLASSROOM",FontSize=21,FontWeight=FontWeights.Bold,Foreground=ink});
header.Children.Add(new TextBlock{Text="CHAPTER 8 — TEST EQUIPMENT AND TROUBLESHOOTING  |  Offline reference, spoken lessons and knowledge checks",FontSize=12,Foreground=ink,Margin=new Thickness(0,4,0,0)});
var bar=new StackPanel{Orientation=Orientation.Horizontal,HorizontalAlignment=HorizontalAlignment.Right}; DockPanel.SetDock(bar,Dock.Bottom); root.Children.Add(bar);
// READ TO ME and REPEAT both call Speak; the chapter buttons stop speech, open the other window
// with this window's owner, then close this one.
bar.Children.Add(Btn("◀ PREVIOUS",()=>Navigate(-1))); bar.Children.Add(Btn("▶ NEXT LESSON",()=>Navigate(1))); bar.Children.Add(Btn("READ TO ME",Speak)); bar.Children.Add(Btn("■ STOP",()=>SpeechController.Stop(this))); bar.Children.Add(Btn("REPEAT",Speak)); bar.Children.Add(Btn("TEST MY KNOWLEDGE",ShowQuiz)); bar.Children.Add(Btn("CHAPTER 9  ▶",()=>{SpeechController.Stop(this); new BuildOperateReceiverWindow{Owner=Owner}.Show(); Close();})); bar.Children.Add(Btn("◀  CHAPTER 7",()=>{SpeechController.Stop(this); new SuperhetReceiverWindow{Owner=Owner}.Show(); Close();})); bar.Children.Add(Btn("CLOSE",Close));
// The left column is a fixed 245 pixels for search and index, and the right column takes all the
// remaining width.
var grid=new Grid(); grid.ColumnDefinitions.Add(new(){Width=new GridLength(245)}); grid.ColumnDefinitions.Add(new(){Width=new GridLength(1,GridUnitType.Star)}); root.Children.Add(grid);
var left=new DockPanel{Margin=new Thickness(0,0,12,0)}; Grid.SetColumn(left,0); grid.Children.Add(left);
// TextChanged fires on every keystroke, so the list is refiltered as the user types.
search.Margin=new Thickness(0,0,0,8); search.FontSize=15; search.ToolTip="Search Chapter 8 topics"; DockPanel.SetDock(search,Dock.Top); left.Children.Add(search); search.TextChanged+=(_,_)=>Filter();
// Only a real Lesson that differs from current is loaded; when Filter resets ItemsSource and then
// reselects the same lesson, the guard skips Load, so the quiz and feedback survive the search.
index.FontSize=14;index.Background=Brushes.BlanchedAlmond; index.SelectionChanged+=(_,_)=>{if(index.SelectedItem is Lesson l&&l!=current)Load(l);}; index.DisplayMemberPath=nameof(Lesson.Title); left.Children.Add(index);
var right=new DockPanel(); Grid.SetColumn(right,1); grid.Children.Add(right);
var introduction=new StackPanel{Margin=new Thickness(8,0,0,8)}; DockPanel.SetDock(introduction,Dock.Top); right.Children.Add(introduction);
heading.FontSize=25; heading.FontWeight=FontWeights.Bold; heading.Foreground=ink; introduction.Children.Add(heading);
symbol.FontSize=15; symbol.Foreground=Brushes.DarkGoldenrod; introduction.Children.Add(symbol);
// Added last to the right DockPanel, so the scroll viewer fills the space below the heading.
var scroll=new ScrollViewer{VerticalScrollBarVisibility=ScrollBarVisibility.Auto}; right.Children.Add(scroll);
// The detail stack holds body, question, choices, feedback and counter, in that vertical order.
var detail=newStack(); scroll.Content=detail; body.FontSize=15; body.Foreground=ink; body.TextWrapping=TextWrapping.Wrap; body.LineHeight=24;
var pic=new StackPanel{Margin=new Thickness(0,0,0,14)};
componentImage.Height=240;componentImage.Width=470;componentImage.Stretch=Stretch.Uniform;componentImage.HorizontalAlignment=HorizontalAlignment.Left;pic.Children.Add(componentImage);imageCaption.Foreground=Brushes.SaddleBrown;imageCaption.FontSize=11;imageCaption.TextWrapping=TextWrapping.Wrap;pic.Children.Add(imageCaption);
detail.Children.Add(body);
question.FontSize=17; question.FontWeight=FontWeights.SemiBold; question.TextWrapping=TextWrapping.Wrap; question.Margin=new Thickness(0,14,0,8); detail.Children.Add(question); detail.Children.Add(choices);
feedback.FontSize=14; feedback.TextWrapping=TextWrapping.Wrap; feedback.Margin=new Thickness(0,10,0,8); detail.Children.Add(feedback);
counter.FontSize=12; counter.Foreground=Brushes.SaddleBrown; counter.Margin=new Thickness(0,10,0,0); detail.Children.Add(counter);
// Filling the list here selects the first lesson, and its SelectionChanged handler loads it, so
// the window never opens blank.
Filter();
}
static StackPanel newStack() => new(){Margin=new Thickness(10,4,18,12)};
/// <summary>
/// Wraps a plain Action in the Click handler, so callers can pass method groups such as Speak or
/// Close, or lambdas.
/// </summary>
static Button Btn(string label,Action action){var b=new Button{Content=label,Margin=new Thickness(3,8,3,3),Padding=new Thickness(8,6,8,6),Background=Brushes.BurlyWood,Foreground=Brushes.Black,FontSize=12};b.Click+=(_,_)=>action();return b;}
/// <summary>
/// An empty trimmed term matches every lesson; otherwise the term is looked up, ignoring case, in
/// title, introduction, principles and radio use only, so "455" matches only Signal Generator,
/// whose radio-use text names 455 kHz. The previous lesson stays selected if it still matches,
/// otherwise the first match is chosen, and with no match the pane is cleared and speech stopped.
/// </summary>
void Filter(){ string term=search.Text.Trim(); var items=Lessons.Where(l=>term.Length==0||($"{l.Title} {l.Introduction} {l.Principles} {l.RadioUse}").Contains(term,StringComparison.OrdinalIgnoreCase)).ToList(); var previous=current; index.ItemsSource=items; if(previous!=null&&items.Contains(previous))index.SelectedItem=previous; else if(items.Count>0)index.SelectedIndex=0; else{current=null;heading.Text="No matching lessons";body.Text="Try another search term.";question.Text="";choices.Children.Clear();symbol.Text="";counter.Text="";feedback.Text="";SpeechController.Stop(this);} }
/// <summary>
/// Speech is stopped first so narration of the old lesson does not continue over the new one. The
/// counter counts positions in the full array, not the filtered list, so Signal Generator shows
/// "Lesson 8 of 13" even when it is the only match.
/// </summary>
void Load(Lesson lesson){ SpeechController.Stop(this); current=lesson; quizShown=false; heading.Text=lesson.Title; symbol.Text="Key concept / unit: "+lesson.Symbol;componentImage.Source=null;imageCaption.Text=""; body.Text=$"WHAT IS IT?\n{lesson.Introduction}\n\nHOW IT WORKS\n{lesson.Principles}\n\nWHY IT IS NEEDED IN RADIO\n{lesson.RadioUse}\n\nWORKED EXAMPLE\n{lesson.Example}\n\nTRY IT YOURSELF\n{lesson.Experiment}\n\nSAFETY NOTE\n{lesson.Safety}"; question.Text=""; choices.Children.Clear(); feedback.Text=""; counter.Text=$"Lesson {Array.IndexOf(Lessons,lesson)+1} of {Lessons.Length}   •   Choose TEST MY KNOWLEDGE for a short check."; }
/// <summary>
/// The index wraps around: from the first lesson a step of -1 gives (0 - 1 + 13) % 13 = 12, the
/// last lesson. Clearing the search makes Filter restore the full list while current is still
/// selected, so the target is present when it is assigned to SelectedItem, which then triggers
/// Load.
/// </summary>
void Navigate(int step){ if(current==null)return; int i=Array.IndexOf(Lessons,current); var next=Lessons[(i+step+Lessons.Length)%Lessons.Length]; search.Clear(); index.SelectedItem=next; index.ScrollIntoView(next); }
/// <summary>
/// Narrates the title through the experiment text; the safety note and the quiz question are not
/// read.
/// </summary>
void Speak(){ if(current==null)return; SpeechController.Speak(this,$"{current.Title}. {current.Introduction} {current.Principles} Why it matters in a radio: {current.RadioUse} Example: {current.Example} Try this: {current.Experiment}"); }
/// <summary>
/// The lesson is captured so that each handler checks its own lesson, and clicks are ignored once
/// current has moved on. The loop index is copied into answer because a for-loop variable is shared
/// by all closures; without the copy every button would compare parts.Length against Correct.
/// Buttons are labelled A, B, C from 'A' + i, and running ShowQuiz again rebuilds them and clears
/// earlier feedback.
/// </summary>
void ShowQuiz(){ if(current==null)return; SpeechController.Stop(this);quizShown=true;var lesson=current;question.Text="MELDANIX CLASSROOM ASKS: "+lesson.Question;choices.Children.Clear();feedback.Text="";var parts=lesson.Answers.Split('|'); for(int i=0;i<parts.Length;i++){int answer=i;var button=Btn($"{(char)('A'+i)}. {parts[i]}",()=>{if(current!=lesson)return;if(answer==lesson.Correct){feedback.Text="✓ Correct! Well done. MELDANIX says: You understand this concept.";feedback.Foreground=Brushes.DarkGreen;}else{feedback.Text="Not quite. Review the lesson, then try another answer.";feedback.Foreground=Brushes.DarkRed;}});button.HorizontalAlignment=HorizontalAlignment.Left;choices.Children.Add(button);}SpeechController.Speak(this,lesson.Question);}
/// <summary>
/// Stopping speech here keeps narration from running on after the window has closed.
/// </summary>
protected override void OnClosed(EventArgs e){SpeechController.Stop(this);base.OnClosed(e);} }
