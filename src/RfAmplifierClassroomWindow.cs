/*
 * A WPF classroom window that shows four teaching pages about an RF amplifier, one at a time,
 * inside a single scrollable StackPanel. Each top button calls a Show method, and each of those
 * starts with Begin, which clears the panel and sets the title and the narration text. The
 * sliders, bias checkbox, readout and scope canvas are fields created once, so their values carry
 * over between visits to the signal lab. ShowDemo has to unhook them from their previous parents
 * before reattaching them. DrawSignal is wired to the sliders and checkbox and redraws the scope
 * from their current values.
 */
using System; using System.Windows; using System.Windows.Controls; using System.Windows.Media; using System.Windows.Shapes;
namespace RenneRen;
public sealed class RfAmplifierClassroomWindow:Window{
/// <summary>
/// pages is the only content container; every page empties and refills it. explanation is one
/// reused TextBlock that Begin re-adds each time.
/// </summary>
readonly StackPanel pages=new(){Margin=new Thickness(24)}; readonly TextBlock explanation=new(){TextWrapping=TextWrapping.Wrap,FontSize=17,Margin=new Thickness(0,12,0,14)};
/// <summary>
/// scope is a fixed 730×215 drawing area that DrawSignal redraws from scratch, and readout holds
/// its numeric summary.
/// </summary>
readonly Canvas scope=new(){Width=730,Height=215,Background=new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(21,54,48))};readonly TextBlock readout=new(){FontSize=16,FontWeight=FontWeights.Bold,Margin=new Thickness(0,8,0,8)};
/// <summary>
/// Both sliders snap to whole steps: gain runs from 1 to 35 times, and input from 1 to 100 mV peak.
/// Because gain is never below 1, the dB figure in DrawSignal is never negative.
/// </summary>
readonly Slider gain=new(){Minimum=1,Maximum=35,Value=12,Width=280,TickFrequency=1,IsSnapToTickEnabled=true},input=new(){Minimum=1,Maximum=100,Value=12,Width=280,TickFrequency=1,IsSnapToTickEnabled=true};readonly CheckBox bias=new(){Content="Transistor bias enabled",IsChecked=true,FontSize=16};readonly TextBlock stage=new(){FontSize=21,FontWeight=FontWeights.Bold,Margin=new Thickness(0,0,0,12)};
/// <summary>
/// narration always holds the text of the page being shown; Begin sets it and the READ THIS PAGE
/// button passes it to SpeechController.Speak.
/// </summary>
readonly Button schematicButton=new(){Content="SCHEMATIC",Margin=new Thickness(4),Padding=new Thickness(14,8,14,8)},partsButton=new(){Content="REAL COMPONENTS",Margin=new Thickness(4),Padding=new Thickness(14,8,14,8)},demoButton=new(){Content="LIVE SIGNAL LAB",Margin=new Thickness(4),Padding=new Thickness(14,8,14,8)},lessonButton=new(){Content="FULL LESSON",Margin=new Thickness(4),Padding=new Thickness(14,8,14,8)};string narration="";
/// <summary>
/// The layout is a DockPanel with a button bar docked on top and a control bar docked at the
/// bottom.
/// </summary>
public RfAmplifierClassroomWindow(){Title="MELDANIX RadioLab • RF Amplifier Classroom";Width=1040;Height=780;MinWidth=810;MinHeight=620;WindowStartupLocation=WindowStartupLocation.CenterOwner;AntiqueTheme.Apply(this);var p=new DockPanel();Content=p;
var buttons=new StackPanel{Orientation=Orientation.Horizontal,Margin=new Thickness(18,12,18,0)};DockPanel.SetDock(buttons,Dock.Top);p.Children.Add(buttons);foreach(var b in new[]{schematicButton,partsButton,demoButton,lessonButton})buttons.Children.Add(b);schematicButton.Click+=(_,_)=>ShowSchematic();partsButton.Click+=(_,_)=>ShowParts();demoButton.Click+=(_,_)=>ShowDemo();lessonButton.Click+=(_,_)=>ShowLesson();
// The ScrollViewer is added last and given no dock, so DockPanel's default last-child fill lets it
// take the remaining space between the two bars.
var bottom=new StackPanel{Orientation=Orientation.Horizontal,HorizontalAlignment=System.Windows.HorizontalAlignment.Right,Margin=new Thickness(16)};var read=new Button{Content="READ THIS PAGE",Padding=new Thickness(15,8,15,8),Margin=new Thickness(4)};read.Click+=(_,_)=>SpeechController.Speak(this,narration);var back=new Button{Content="RETURN TO WORKBENCH",Padding=new Thickness(15,8,15,8),Margin=new Thickness(4)};back.Click+=(_,_)=>Close();bottom.Children.Add(read);bottom.Children.Add(back);DockPanel.SetDock(bottom,Dock.Bottom);p.Children.Add(bottom);var wrap=new ScrollViewer{VerticalScrollBarVisibility=ScrollBarVisibility.Auto};wrap.Content=pages;p.Children.Add(wrap);
// These handlers redraw the scope even when the lab page is not visible. The constructor ends by
// showing the schematic as the first page.
gain.ValueChanged+=(_,_)=>DrawSignal();input.ValueChanged+=(_,_)=>DrawSignal();bias.Checked+=(_,_)=>DrawSignal();bias.Unchecked+=(_,_)=>DrawSignal();Closed+=(_,_)=>SpeechController.StopAll();ShowSchematic();}
/// <summary>
/// The panel must be cleared before stage and explanation are added back. They are the same
/// instances each time, and adding an element that is still a child of pages would throw.
/// </summary>
void Begin(string title,string text){SpeechController.StopAll();pages.Children.Clear();stage.Text=title;pages.Children.Add(stage);narration=text;explanation.Text=text;pages.Children.Add(explanation);}
static void Wire(Canvas c,double x1,double y1,double x2,double y2){c.Children.Add(new Line{X1=x1,Y1=y1,X2=x2,Y2=y2,Stroke=Brushes.DarkGoldenrod,StrokeThickness=3});}
static void Text(Canvas c,string t,double x,double y,int size=14){var tb=new TextBlock{Text=t,Foreground=Brushes.SaddleBrown,FontSize=size,FontWeight=FontWeights.SemiBold};Canvas.SetLeft(tb,x);Canvas.SetTop(tb,y);c.Children.Add(tb);}
/// <summary>
/// A resistor spans 82 px: a 12 px lead, a 55 px body and a 15 px lead. c.Children[^1] is the
/// rectangle just added. For example, Resistor(c,343,57) ends at x=425, which is where the VCC wire
/// continues.
/// </summary>
static void Resistor(Canvas c,double x,double y){Wire(c,x,y,x+12,y);c.Children.Add(new Rectangle{Width=55,Height=17,Stroke=Brushes.SaddleBrown,StrokeThickness=2,Fill=Brushes.Bisque});Canvas.SetLeft(c.Children[^1],x+12);Canvas.SetTop(c.Children[^1],y-8);Wire(c,x+67,y,x+82,y);}
void ShowSchematic(){
 Begin("01  •  RF AMPLIFIER SCHEMATIC","This is a conceptual, single-transistor common-emitter RF amplifier. The tuned RF signal enters through an input coupling capacitor. A correctly biased transistor uses energy from its DC supply to produce a larger RF voltage swing at the output. The collector load develops the output signal; an output capacitor passes RF while blocking DC. Bias resistors establish the operating point. The emitter resistor stabilizes current. This educational circuit is not a construction-ready design: actual component values, transistor RF ratings, impedance matching and stability must be engineered for the AM broadcast band.");
 var c=new Canvas{Width=770,Height=335,Background=Brushes.AntiqueWhite};
 pages.Children.Add(new Viewbox{Child=c,Stretch=Stretch.Uniform,Height=335});
 // The input capacitor CIN is drawn as two vertical plates at x=110 and x=124 with a gap, so the
 // wire breaks across it.
 Text(c,"RF IN",10,118);Wire(c,62,142,110,142);Wire(c,110,120,110,164);Wire(c,124,120,124,164);Wire(c,124,142,245,142);Text(c,"CIN",100,174);Wire(c,245,115,245,179);Wire(c,245,142,289,142);
 // The ellipse is the transistor envelope: 96×104 px with its top-left corner at (276,92).
 c.Children.Add(new Ellipse{Width=96,Height=104,Stroke=Brushes.SaddleBrown,StrokeThickness=2,Fill=Brushes.Transparent});Canvas.SetLeft(c.Children[^1],276);Canvas.SetTop(c.Children[^1],92);
 // From the base point at x=313, two diagonals reach the collector at y=110 and the emitter at
 // y=172, and these then run vertically up and down.
 Wire(c,289,142,313,142);Wire(c,313,142,343,110);Wire(c,313,142,343,172);Wire(c,343,110,343,80);Wire(c,343,172,343,218);Text(c,"Q1 • NPN",283,205);Text(c,"BASE",240,91);Text(c,"COLLECTOR",365,84);Text(c,"EMITTER",361,193);
 // The collector load resistor runs from x=343 to x=425 at y=57, and then a wire rises to the VCC
 // label.
 Wire(c,343,80,343,57);Resistor(c,343,57);Wire(c,425,57,425,32);Text(c,"VCC +",400,7);
 // COUT's plates sit at x=490 and x=504, between the collector node and RF OUT.
 Wire(c,343,80,490,80);Wire(c,490,60,490,100);Wire(c,504,60,504,100);Wire(c,504,80,670,80);Text(c,"COUT",475,111);Text(c,"RF OUT",670,69);
 // The emitter resistor ends at x=425, where three shortening horizontal lines form the ground
 // symbol.
 Resistor(c,343,239);Wire(c,343,218,343,239);Wire(c,425,239,425,274);Wire(c,401,274,449,274);Wire(c,408,282,442,282);Wire(c,416,290,434,290);Text(c,"RE",345,265);
 // The bias resistor starts at x=205 and extends to x=287, placed above the base wire.
 Wire(c,245,142,205,142);Wire(c,205,142,205,62);Resistor(c,205,62);Text(c,"R bias",185,28);Text(c,"Conceptual RF amplifier — connections are illustrative, not a verified build schematic",35,308,13);
 pages.Children.Add(new TextBlock{Text="Signal flow: RF TUNER OUT  →  CIN  →  transistor base  →  collector  →  COUT  →  MIXER RF IN",FontSize=15,FontWeight=FontWeights.Bold,TextWrapping=TextWrapping.Wrap,Margin=new Thickness(0,12,0,4)});
}
void ShowParts(){
 Begin("02  •  REAL RF AMPLIFIER COMPONENTS","The transistor is the active device. In this example it is a bipolar NPN transistor; a real radio may use a junction FET, MOSFET, integrated amplifier, or another RF-rated device. Resistors establish DC bias and help stabilize gain. Ceramic capacitors couple RF between stages or bypass unwanted RF at supply nodes. Coils and tuned transformers may be used for selectivity and impedance matching. Component appearance alone does not guarantee suitability: check the actual part number, frequency response, gain, noise figure, and safe operating limits.");
 // With three columns and six entries, the grid lays out two rows.
 var grid=new System.Windows.Controls.Primitives.UniformGrid{Columns=3,Margin=new Thickness(4,10,4,12)};pages.Children.Add(grid);
 foreach(var item in new[]{("transistor.png","TRANSISTOR","Active device / RF gain"),("RESISTOR.png","RESISTOR","Bias and stabilization"),("FIX_CAP.png","CERAMIC CAPACITOR","RF coupling and bypass"),("INDUCTOR.png","INDUCTOR","Tuned loads and matching"),("rf_fixed_capacitors_photo.jpg","CAPACITOR TYPES","Different physical constructions"),("rf_inductor_types_photo.jpg","COIL TYPES","Different RF applications")}){
   // If building the image from the packaged asset path throws, the card shows a placeholder text
   // instead, and the rest of the page still renders.
   var f=new StackPanel{Margin=new Thickness(9)};try{f.Children.Add(new Image{Source=new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Assets/Components/"+item.Item1)),Height=115,Stretch=Stretch.Uniform});}catch{f.Children.Add(new TextBlock{Text="Image unavailable"});}
   f.Children.Add(new TextBlock{Text=item.Item2,FontWeight=FontWeights.Bold,TextAlignment=TextAlignment.Center,FontSize=14});f.Children.Add(new TextBlock{Text=item.Item3,TextAlignment=TextAlignment.Center,TextWrapping=TextWrapping.Wrap,FontSize=12});grid.Children.Add(f);}
 pages.Children.Add(new TextBlock{Text="These are reference component photographs, not a bill of materials or a verified RF amplifier layout.",TextWrapping=TextWrapping.Wrap,FontSize=14});
}
/// <summary>
/// A WPF element can have only one logical parent. After Begin clears pages, the sliders are still
/// inside the old StackPanels from the last lab visit and the scope is still inside the old
/// Viewbox. This helper removes the element from a Panel, a Viewbox Child or a ContentControl
/// Content; with any other parent, or none, it does nothing.
/// </summary>
static void DetachFromParent(UIElement element){if(LogicalTreeHelper.GetParent(element) is Panel parent)parent.Children.Remove(element);else if(LogicalTreeHelper.GetParent(element) is Viewbox viewbox&&ReferenceEquals(viewbox.Child,element))viewbox.Child=null;else if(LogicalTreeHelper.GetParent(element) is ContentControl owner&&ReferenceEquals(owner.Content,element))owner.Content=null;}
void ShowDemo(){
 Begin("03  •  LIVE RF GAIN AND OVERLOAD LAB","Experiment with input signal amplitude, amplifier voltage gain, and transistor bias. The cyan waveform represents the weak RF input and the gold waveform represents the amplified output. When the demanded output exceeds the assumed supply headroom, the waveform clips and distorts. Turning bias off removes amplification in this simplified demonstration. Voltage gain is output voltage divided by input voltage; decibels equal twenty times the base-ten logarithm of that ratio. Real amplifier gain, bandwidth, noise, linearity, and stability depend on circuit design. Amplification raises signal and existing noise together; it does not magically improve signal-to-noise ratio.");
 // Detaching has to happen before any of these controls is added to the new layout, or re-adding
 // them would fail on the second visit to the lab.
 DetachFromParent(input);DetachFromParent(gain);DetachFromParent(bias);DetachFromParent(readout);DetachFromParent(scope);
 var col=new StackPanel{Orientation=Orientation.Horizontal,Margin=new Thickness(0,4,0,8)};pages.Children.Add(col);
 var a=new StackPanel{Margin=new Thickness(0,0,35,0)};a.Children.Add(new TextBlock{Text="Input amplitude (mV peak)"});a.Children.Add(input);col.Children.Add(a);
 var g=new StackPanel();g.Children.Add(new TextBlock{Text="Ideal voltage gain (×)"});g.Children.Add(gain);col.Children.Add(g);
 pages.Children.Add(bias);pages.Children.Add(readout);pages.Children.Add(new Viewbox{Child=scope,Stretch=Stretch.Uniform,Height=240});
 pages.Children.Add(new TextBlock{Text="CYAN = INPUT   •   GOLD = OUTPUT     |     The RF cycles are slowed for teaching, not actual 1 MHz timing.",FontWeight=FontWeights.Bold,FontSize=13,Margin=new Thickness(0,10,0,0)});
 DrawSignal();
}
void DrawSignal(){
 // The input slider is in mV, so inv is in volts: 12 mV gives 0.012 V, and with gain 12 the ideal
 // output is 0.144 V. Clipping is flagged only with bias on and the ideal output above the fixed
 // 0.65 V headroom; for example, 50 mV × 20 = 1.0 V clips.
 if(scope==null||readout==null||gain==null||input==null||bias==null)return;scope.Children.Clear();double av=gain.Value;double inv=input.Value/1000.0;double ideal=inv*av;bool on=bias.IsChecked==true;double headroom=.65;bool sat=on&&ideal>headroom;
 // The dB value is 20·log10(gain), so 12× shows 21.6 dB. The reported output is the ideal value
 // capped at the headroom, or 0 when bias is off.
 readout.Text=$"Input {inv*1000:0} mV peak   •   Ideal gain {av:0}× ({20*Math.Log10(av):0.0} dB)   •   Output {(on?Math.Min(headroom,ideal):0):0.000} V peak"+(sat?"   •   OVERLOAD / CLIPPING":on?"   •   LINEAR REGION":"   •   BIAS OFF");
 var axis=new Line{X1=10,X2=720,Y1=108,Y2=108,Stroke=Brushes.Gray,StrokeThickness=1};scope.Children.Add(axis);
 var inLine=new System.Windows.Shapes.Polyline{Stroke=Brushes.Cyan,StrokeThickness=2};var outLine=new System.Windows.Shapes.Polyline{Stroke=Brushes.Gold,StrokeThickness=2.6};
 // The loop draws eight sine cycles across 710 px, sampled every 2 px for 356 points around the
 // axis at y=108. The input is scaled at 60 px per 0.1 V, so 12 mV gives 7.2 px. The output is
 // clamped to ±headroom and scaled so that the headroom equals 85 px, so 0.144 V gives about 18.8
 // px. Subtracting from 108 turns positive voltage into upward movement on the canvas.
 for(int x=0;x<=710;x+=2){double t=x/710.0*Math.PI*2*8;double v=Math.Sin(t);inLine.Points.Add(new Point(10+x,108-60*(inv/.1)*v));double os=on?Math.Max(-headroom,Math.Min(headroom,ideal*v)):0;outLine.Points.Add(new Point(10+x,108-85*os/headroom));}
 scope.Children.Add(inLine);scope.Children.Add(outLine);
}
void ShowLesson(){
 Begin("04  •  RF AMPLIFIER — COMPLETE LESSON","The RF amplifier sits after the antenna and RF tuning stage, and before the mixer in our simplified superheterodyne AM receiver. The antenna picks up many stations, the tuner selects a desired frequency region, and the RF amplifier increases the selected weak voltage signal to a useful level. Its input must avoid loading the tuner excessively; its output must drive the next stage without oscillation or distortion. A transistor needs an appropriate DC bias point and a supply. Coupling capacitors pass RF while isolating DC bias between stages. Bypass capacitors keep the supply at RF ground. An emitter resistor helps stabilize the operating point. Tuned input and output networks can provide extra selectivity and impedance matching. Gain is not the only design objective: low noise figure, sufficient dynamic range, good linearity, stability and resistance to strong adjacent stations matter. If gain is too high, strong stations overload the amplifier and create intermodulation products. The output remains RF at the same station frequency; changing RF to 455 kilohertz is the mixer's job, not the RF amplifier's. The signal lab demonstrates clipping as a simplified teaching model. A real RF stage needs appropriate components, careful layout, shielding and measurement. Never connect the conceptual classroom drawing directly to a real radio or supply without a verified circuit design.");
 // Each tuple is a section heading and its body text, added in array order below the narration.
 foreach(var s in new[]{("POSITION IN RECEIVER","ANTENNA → RF TUNER → RF AMPLIFIER → MIXER → 455 kHz IF → AM DETECTOR → AUDIO AMP → SPEAKER"),
 ("WHAT GAIN MEANS","Voltage gain Av = Vout/Vin. Gain in dB = 20 log10(Av), assuming consistent voltage measurement conventions."),
 ("BIAS AND POWER","The RF signal does not supply the amplifier's output energy. DC power from the supply does; bias establishes a linear operating point."),
 ("NOISE AND SELECTIVITY","A low-noise first RF stage can help receiver sensitivity, but an amplifier cannot recover signal-to-noise ratio already lost. Tuned networks help reject out-of-band signals."),
 ("OVERLOAD","Excessive signal or gain causes clipping, compression, intermodulation and potentially false signals. More gain is not always better."),
 ("NEXT STAGE","The mixer combines RF with a local oscillator to create an intermediate frequency. Our amplifier does not change the carrier frequency.")}){pages.Children.Add(new TextBlock{Text=s.Item1,FontWeight=FontWeights.Bold,FontSize=17,Margin=new Thickness(0,12,0,4)});pages.Children.Add(new TextBlock{Text=s.Item2,TextWrapping=TextWrapping.Wrap,FontSize=15});}
}}
