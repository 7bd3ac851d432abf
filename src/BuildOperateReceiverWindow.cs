/*
 * Shows a WPF chapter window of thirteen receiver-building lessons with a searchable index, a
 * lesson pane, read-aloud narration and a multiple-choice check for each lesson. Typing in the
 * search box runs Filter, which rebuilds the index list and picks a selection. A selection change
 * calls Load, which sets the current lesson and resets the quiz area. The previous and next
 * buttons clear the search and step through the fixed lesson array, wrapping at both ends. Speech
 * goes through SpeechController, keyed on this window, and is stopped on each lesson load, when
 * the quiz opens, when the search matches nothing, and when the window leaves or closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RenneRen;
/// <summary>
/// All controls are created once as fields and wired in the constructor; later methods only rewrite
/// their text and children.
/// </summary>
public sealed class BuildOperateReceiverWindow : Window
{
    private readonly Image componentImage = new();
    private readonly TextBlock imageCaption = new();
    /// <summary>
    /// Its ItemsSource is the filtered list of Lesson records, and DisplayMemberPath shows each
    /// record's Title.
    /// </summary>
    private readonly ListBox index = new();
    private readonly TextBox search = new();
    private readonly TextBlock heading = new();
    private readonly TextBlock symbol = new();
    private readonly TextBlock body = new();
    private readonly TextBlock question = new();
    private readonly TextBlock feedback = new();
    private readonly TextBlock counter = new();
    /// <summary>
    /// Holds one answer button per quiz choice. ShowQuiz rebuilds it and Load empties it.
    /// </summary>
    private readonly StackPanel choices = new();
    private readonly Brush ink=new SolidColorBrush(Color.FromRgb(76,48,27));
    /// <summary>
    /// current is null only when the search matches no lesson; Navigate, Speak and ShowQuiz then do
    /// nothing.
    /// </summary>
    private Lesson? current; private bool quizShown;
    /// <summary>
    /// Answers is a single string of choices separated by '|', and Correct is the zero-based index
    /// into that split list.
    /// </summary>
    private sealed record Lesson(string Title,string Symbol,string Introduction,string Principles,string RadioUse,string Example,string Experiment,string Safety,string Question,string Answers,int Correct);

    /// <summary>
    /// The array order sets both the next/previous order and the "Lesson n of 13" numbering,
    /// whatever the search shows.
    /// </summary>
    private static readonly Lesson[] Lessons={
      new("Planning a Receiver Build","Planning a Receiver Build","A receiver project is easier when divided into testable functional stages.","A block diagram identifies signal inputs, outputs, power and interfaces.","RadioLab models the progression from received RF to recovered sound.","Write expected frequency and signal type at each functional boundary.","Draw a block diagram without copying a physical layout.","Work only with safe low-voltage circuits.","A block diagram primarily identifies…","Functions and signal flow|Cabinet color|Retail price",0),
      new("Reading Module Labels","Reading Module Labels","Module labels identify signal roles and connection types.","An RF port, LO port, IF port and audio port carry different kinds of signals.","Correct connections are needed for the simulated receiver to work.","A mixer has RF and LO inputs and a converted output.","Identify which signal is expected at each labeled port.","Do not connect unknown voltage sources to module ports.","The LO port receives…","Oscillator signal|Speaker sound|Ground-wave energy directly",0),
      new("Planning the Power Supply","Planning the Power Supply","Electronic stages need correct supply voltage, polarity and sufficient current capacity.","Decoupling helps prevent unwanted coupling through supply lines.","Stable power supports oscillator frequency and amplifier operation.","A 5 V stage should not be connected to an incompatible higher supply.","Make a power budget by adding estimated stage currents.","Never connect a breadboard directly to mains voltage.","Power supply decoupling helps reduce…","Unwanted supply noise|Wavelength|Antenna height",0),
      new("Building an LC Tuner","Building an LC Tuner","An inductor and capacitor form a frequency-selective resonant circuit.","Changing L or C changes f0=1/(2π√LC).","The tuner selects a desired AM station region.","Increasing capacitance lowers the resonant frequency.","Calculate resonance for a chosen L and C.","Discharge capacitors before handling.","To tune to a lower frequency, capacitance often…","Increases|Decreases to zero|Does not matter",0),
      new("Selecting RF Gain","Selecting RF Gain","RF gain should improve weak-signal reception without excessive noise or overload.","Linearity, input match and noise performance matter as much as raw gain.","The RF amplifier helps deliver a usable signal to the mixer.","An excessively strong signal can produce intermodulation in a nonlinear stage.","Compare moderate gain and high gain on a simulated signal.","Keep RF input levels within design limits.","Too much RF gain can cause…","Overload|More wavelength|Perfect selectivity",0),
      new("Setting the Local Oscillator","Setting the Local Oscillator","The LO must track the tuned station with the correct IF offset.","For high-side conversion to 455 kHz, fLO=fRF+455 kHz.","Tuning the receiver requires both RF selection and LO tracking.","A 900 kHz station requires a 1,355 kHz high-side LO.","Create a station-to-LO frequency table.","Use low-level isolated oscillators.","LO for 900 kHz RF and 455 kHz IF?","1,355 kHz|455 kHz|445 kHz",0),
      new("Checking the Mixer Output","Checking the Mixer Output","A mixer produces several frequency products, and an IF filter selects the desired one.","The desired output frequency is the absolute difference between RF and LO for this design.","A correct mixer output enables the 455 kHz IF chain to work.","1,355 kHz LO mixed with 900 kHz RF yields 455 kHz difference.","List sum and difference mixer products.","Never apply transmitter power to a mixer test input.","The desired mixer difference is…","455 kHz|900 kHz|1,355 kHz",0),
      new("Aligning the IF Chain","Aligning the IF Chain","IF stages should be centered on the intended intermediate frequency.","Alignment affects gain, bandwidth and rejection of adjacent signals.","A 455 kHz AM receiver depends on properly selected IF signals.","An IF filter peaked far from 455 kHz may attenuate the desired station.","Sketch an IF response centred at 455 kHz.","Use safe low-level test sources and avoid unauthorized transmissions.","Our AM IF centre is…","455 kHz|455 MHz|45.5 Hz",0),
      new("Testing the Detector","Testing the Detector","The detector should recover an audio envelope from an AM IF waveform.","RC values must smooth carrier cycles while following audio.","The detector bridges the RF/IF chain and the audio chain.","A 1 kHz modulation tone should emerge as approximately 1 kHz audio.","Sketch detector input and output.","Use isolated low-voltage test signals.","The detector should output…","Audio waveform|Antenna radiation|Unchanged LO",0),
      new("Testing the Audio Chain","Testing the Audio Chain","The audio amplifier and speaker reproduce the recovered message.","Proper gain, bias and load connection prevent clipping and silence.","A working audio chain is essential even if RF stages operate perfectly.","A low-level audio tone can test the amplifier separately from the tuner.","Trace audio from detector output to speaker.","Start with low volume to protect hearing.","A test tone can help isolate faults in…","Audio chain|Ionosphere|Antenna radiation pattern",0),
      new("Receiver Sensitivity","Receiver Sensitivity","Sensitivity describes how weak a signal a receiver can usefully detect under specified conditions.","Noise, bandwidth and detector performance all influence sensitivity.","Weak AM stations require enough signal-to-noise ratio for intelligible audio.","A narrower filter may improve SNR if it still passes needed modulation.","Compare a weak signal at two receiver bandwidths.","Do not use unsafe RF power levels.","Sensitivity concerns…","Weakest usable signal|Cabinet weight|Antenna paint",0),
      new("Receiver Selectivity","Receiver Selectivity","Selectivity describes the ability to distinguish desired and undesired nearby signals.","RF preselection and IF filtering both contribute; excessively narrow filters can cut audio sidebands.","Strong adjacent AM stations test receiver selectivity.","A 455 kHz IF filter rejects signals several kilohertz away according to its response.","Sketch two adjacent stations and a receiver passband.","Use simulated signals or receive-only observation.","Selectivity is primarily the ability to…","Reject unwanted nearby signals|Increase battery voltage|Change sound speed",0),
      new("Final Receiver Acceptance Test","Final Receiver Acceptance Test","A complete test checks tuning, station separation, conversion, detection, audio and safe operation.","Record expected behavior and observed results; correct one fault at a time.","The RadioLab workbench offers a safe way to practice receiver signal flow.","Tune two stations and confirm both produce audio while the IF remains 455 kHz.","Prepare a checklist for tuning, audio, selectivity, signal analyzer and reset.","Never connect the simulated project to mains or live transmitters.","A complete receiver acceptance test should check…","Every functional stage|Only cabinet appearance|Only the speaker",0)
    };
    private static readonly Dictionary<string,(string File,string Caption)> ComponentVisuals=new(){
      ["Diodes"]=("meldanix_diodes_photo.png","User-supplied photograph — diode types"),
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
    public BuildOperateReceiverWindow()
    {
      Title="MELDANIX Electronics Classroom — Chapter 9: Building and Operating the AM Receiver"; Width=1050; Height=760; MinWidth=750; MinHeight=540; WindowStartupLocation=WindowStartupLocation.CenterScreen; Background=new SolidColorBrush(Color.FromRgb(244,230,199));
      var root=new DockPanel{Margin=new(16)}; Content=root;
      var header=new StackPanel{Margin=new(0,0,0,12)}; DockPanel.SetDock(header,Dock.Top); root.Children.Add(header);
      header.Children.Add(new TextBlock{Text="MELDANIX RADIOLAB  •  MELDANIX ELECTRONICS CLASSROOM",FontSize=21,FontWeight=FontWeights.Bold,Foreground=ink});
      header.Children.Add(new TextBlock{Text="CHAPTER 9 — BUILDING AND OPERATING THE AM RECEIVER  |  Offline reference, spoken lessons and knowledge checks",FontSize=12,Foreground=ink,Margin=new(0,4,0,0)});
      // The nav bar is added before the grid, so the grid is the DockPanel's last child and fills
      // the space between header and buttons.
      var nav=new StackPanel{Orientation=Orientation.Horizontal,HorizontalAlignment=HorizontalAlignment.Right}; DockPanel.SetDock(nav,Dock.Bottom); root.Children.Add(nav);
      // READ TO ME and REPEAT both call Speak, which restarts narration from the lesson title. The
      // chapter 8 button stops speech, opens TestEquipmentWindow with this window's owner, then
      // closes this window.
      nav.Children.Add(Btn("◀ PREVIOUS",()=>Navigate(-1))); nav.Children.Add(Btn("▶ NEXT LESSON",()=>Navigate(1))); nav.Children.Add(Btn("READ TO ME",Speak)); nav.Children.Add(Btn("■ STOP",()=>SpeechController.Stop(this))); nav.Children.Add(Btn("REPEAT",Speak)); nav.Children.Add(Btn("TEST MY KNOWLEDGE",ShowQuiz)); nav.Children.Add(Btn("◀  CHAPTER 8",()=>{ SpeechController.Stop(this); new TestEquipmentWindow{Owner=Owner}.Show(); Close(); })); nav.Children.Add(Btn("CLOSE",Close));
      var grid=new Grid();grid.ColumnDefinitions.Add(new(){Width=new(245)});grid.ColumnDefinitions.Add(new(){Width=new(1,GridUnitType.Star)});root.Children.Add(grid);
      // The handler loads a lesson only when the selected item differs from current. When Filter
      // reselects the lesson already shown, or the selection is briefly cleared while ItemsSource
      // is replaced, the body and any open quiz stay untouched.
      var left=new DockPanel{Margin=new(0,0,12,0)};Grid.SetColumn(left,0);grid.Children.Add(left);search.Margin=new(0,0,0,8);search.FontSize=15;search.ToolTip="Search Chapter 9 topics";DockPanel.SetDock(search,Dock.Top);left.Children.Add(search);search.TextChanged+=(_,_)=>Filter();index.FontSize=14;index.Background=Brushes.BlanchedAlmond;index.SelectionChanged+=(_,_)=>{if(index.SelectedItem is Lesson l&&l!=current)Load(l);};index.DisplayMemberPath="Title";left.Children.Add(index);
      var right=new DockPanel();Grid.SetColumn(right,1);grid.Children.Add(right);
      var top=new StackPanel{Margin=new(8,0,0,8)}; DockPanel.SetDock(top,Dock.Top); right.Children.Add(top); heading.FontSize=25;heading.FontWeight=FontWeights.Bold;heading.Foreground=ink;top.Children.Add(heading); symbol.FontSize=15;symbol.Foreground=Brushes.DarkGoldenrod;top.Children.Add(symbol);
      // The scrolling pane stacks, top to bottom, the lesson body, then the question, choices,
      // feedback and counter added below.
      var scroll=new ScrollViewer{VerticalScrollBarVisibility=ScrollBarVisibility.Auto};right.Children.Add(scroll);var stack=newStack();scroll.Content=stack;body.FontSize=15;body.Foreground=ink;body.TextWrapping=TextWrapping.Wrap;body.LineHeight=24;var bodyPanel=new StackPanel{Margin=new(0,0,0,14)};componentImage.Height=240;componentImage.Width=470;componentImage.Stretch=Stretch.Uniform;componentImage.HorizontalAlignment=HorizontalAlignment.Left;bodyPanel.Children.Add(componentImage);imageCaption.Foreground=Brushes.SaddleBrown;imageCaption.FontSize=11;imageCaption.TextWrapping=TextWrapping.Wrap;bodyPanel.Children.Add(imageCaption);stack.Children.Add(body);
      question.FontSize=17;question.FontWeight=FontWeights.SemiBold;question.TextWrapping=TextWrapping.Wrap;question.Margin=new(0,14,0,8);stack.Children.Add(question);stack.Children.Add(choices);
      feedback.FontSize=14;feedback.TextWrapping=TextWrapping.Wrap;feedback.Margin=new(0,10,0,8);stack.Children.Add(feedback);
      // Filter runs last because it selects the first lesson, and the resulting Load writes into
      // every control configured above.
      counter.FontSize=12;counter.Foreground=Brushes.SaddleBrown;counter.Margin=new(0,10,0,0);stack.Children.Add(counter);Filter();
    }
    private static StackPanel newStack()=>new(){Margin=new(10,4,18,12)};
    /// <summary>
    /// Creates a uniformly styled button whose Click handler runs the given action, so callers pass
    /// plain methods or lambdas.
    /// </summary>
    private static Button Btn(string label,Action action){var b=new Button{Content=label,Margin=new(3,8,3,3),Padding=new(8,6,8,6),Background=Brushes.BurlyWood,Foreground=Brushes.Black,FontSize=12};b.Click+=(_,_)=>action();return b;}
    /// <summary>
    /// An empty trimmed term matches every lesson. Otherwise the term is matched, ignoring case,
    /// against title, introduction, principles and radio use only, not the example, experiment,
    /// safety or question text. If the lesson shown is still in the results it is reselected and
    /// not reloaded; otherwise the first match is selected, which loads it. With no matches,
    /// current becomes null and the pane shows a prompt instead of a lesson.
    /// </summary>
    private void Filter(){string term=search.Text.Trim();var old=current;var values=Lessons.Where(l=>term.Length==0||(l.Title+" "+l.Introduction+" "+l.Principles+" "+l.RadioUse).Contains(term,StringComparison.OrdinalIgnoreCase)).ToList();index.ItemsSource=values;if(old!=null&&values.Contains(old))index.SelectedItem=old;else if(values.Count>0)index.SelectedIndex=0;else{current=null;heading.Text="No matching lessons";body.Text="Try another search term.";question.Text="";choices.Children.Clear();symbol.Text="";counter.Text="";feedback.Text="";SpeechController.Stop(this);}}
    /// <summary>
    /// Resets the quiz state and stops any narration from the previous lesson before showing the
    /// new text. The counter counts from the full array, not the filtered list: "Building an LC
    /// Tuner" sits at array index 3, so it reads "Lesson 4 of 13".
    /// </summary>
    private void Load(Lesson lesson){SpeechController.Stop(this);current=lesson;quizShown=false;heading.Text=lesson.Title;symbol.Text="Key concept / unit: "+lesson.Symbol;componentImage.Source=null;imageCaption.Text="";body.Text="WHAT IS IT?\n"+lesson.Introduction+"\n\nHOW IT WORKS\n"+lesson.Principles+"\n\nWHY IT IS NEEDED IN RADIO\n"+lesson.RadioUse+"\n\nWORKED EXAMPLE\n"+lesson.Example+"\n\nTRY IT YOURSELF\n"+lesson.Experiment+"\n\nSAFETY NOTE\n"+lesson.Safety;question.Text="";choices.Children.Clear();feedback.Text="";counter.Text="Lesson "+(Array.IndexOf(Lessons,lesson)+1)+" of "+Lessons.Length+"   •   Choose TEST MY KNOWLEDGE for a short check.";}
    /// <summary>
    /// Navigate adds Lessons.Length before taking the remainder because C# % can return a negative
    /// result: from the first lesson, step -1 gives (0-1+13)%13 = 12, the last lesson. Clearing the
    /// search first puts every lesson back in the list before the target is selected. Speak reads
    /// title, introduction, principles, radio use, example and experiment, but not the safety note
    /// or question.
    /// </summary>
    private void Navigate(int step){if(current==null)return;int i=Array.IndexOf(Lessons,current);var l=Lessons[(i+step+Lessons.Length)%Lessons.Length];search.Clear();index.SelectedItem=l;index.ScrollIntoView(l);}    private void Speak(){if(current==null)return;SpeechController.Speak(this,current.Title+". "+current.Introduction+" "+current.Principles+" Why it matters in a radio: "+current.RadioUse+" Example: "+current.Example+" Try this: "+current.Experiment);}
    /// <summary>
    /// Choices come from splitting Answers on '|' and are lettered from character code 65, so three
    /// answers become A, B and C. Each button captures its own copy of i because a for-loop
    /// variable is shared by every closure made in the loop. A click is ignored once another lesson
    /// has become current. The question is spoken after the buttons are built.
    /// </summary>
    private void ShowQuiz(){if(current==null)return;SpeechController.Stop(this);quizShown=true;var lesson=current;question.Text="MELDANIX CLASSROOM ASKS: "+lesson.Question;choices.Children.Clear();feedback.Text="";var answers=lesson.Answers.Split('|');for(int i=0;i<answers.Length;i++){int answer=i;var b=Btn($"{(char)(65+i)}. {answers[i]}",()=>{if(current!=lesson)return;if(answer==lesson.Correct){feedback.Text="✓ Correct! Well done. MELDANIX says: You understand this concept.";feedback.Foreground=Brushes.DarkGreen;}else{feedback.Text="Not quite. Review the lesson, then try another answer.";feedback.Foreground=Brushes.DarkRed;}});b.HorizontalAlignment=HorizontalAlignment.Left;choices.Children.Add(b);}SpeechController.Speak(this,lesson.Question);}
    /// <summary>
    /// Stops narration tied to this window so it does not keep playing after the window closes.
    /// </summary>
    protected override void OnClosed(EventArgs e){SpeechController.Stop(this);base.OnClosed(e);}
}
