/*
 * Handles two kinds of workbench input, animates the signal links on a timer, and supplies the
 * small drawing helpers and readouts for the receiver dialogs. A click on the flexible cable is
 * hit-tested against its polyline and opens the cable menu when close enough. Each timer tick
 * advances a shared phase and then repositions every link. The static helpers each append one or a
 * few WPF shapes to the canvas held by the controls value passed by ref, so shapes stack in call
 * order. The two readouts turn the saved antenna frequency into text for the tuner and local
 * oscillator dialogs.
 */
using System;
using System.Globalization;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
namespace RenneRen;
public partial class MainWindow : Window
{
 /// <summary>
 /// Acts only while the link is connected, the cable is explicit, and both linked ends exist. Each
 /// polyline segment is tested by projecting the click onto it, with t clamped to 0–1. The 0.001
 /// floor keeps zero-length segments from dividing by zero. Squared distances are compared against
 /// 15², so no square root is needed. Example: for segment (0,0)–(100,0) and a click at (50,10), t
 /// is 0.5, the nearest point is (50,0), and the distance² of 100 is below 225, so the menu opens.
 /// A cable with fewer than two points never matches.
 /// </summary>
 void FlexibleCable_MouseLeftButtonDown(object sender,MouseButtonEventArgs e){if(!linkIsConnected||!cableIsExplicit||linkedAntenna is null||linkedTuner is null)return;var point=e.GetPosition(Workbench);for(int i=1;i<flexibleCable.Points.Count;i++){var a=flexibleCable.Points[i-1];var b=flexibleCable.Points[i];var dx=b.X-a.X;var dy=b.Y-a.Y;var t=Math.Max(0.0,Math.Min(1.0,((point.X-a.X)*dx+(point.Y-a.Y)*dy)/Math.Max(.001,dx*dx+dy*dy)));var x=a.X+t*dx;var y=a.Y+t*dy;if((point.X-x)*(point.X-x)+(point.Y-y)*(point.Y-y)<15.0*15.0){cableMenu.IsOpen=true;e.Handled=true;return;}}}
 /// <summary>
 /// The phase stays in [0,1) through %1 and wraps after about 56 ticks (1/0.018). The links are
 /// then repositioned one after another in signal-chain order.
 /// </summary>
 void SignalTimer_Tick(object? sender,EventArgs e){rfPhase=(rfPhase+.018)%1;PositionRfLink();PositionAmplifierLink();PositionMixerLinks();PositionIfLink();PositionDetectorLink();PositionAudioLink();PositionSpeakerLink();}
 void Canvas_StopSpeech(object sender,MouseEventArgs e)=>SpeechController.StopAll();
 /// <summary>
 /// Being a preview handler, it runs before child elements see the press, so any left click on the
 /// canvas drops a pending toolbox choice.
 /// </summary>
 void Canvas_PreviewMouseLeftButtonDown_ClearPending(object sender,MouseButtonEventArgs e)=>pendingToolboxButton=null;

 static void Line(double x1,double y1,double x2,double y2,ref AntennaControls local){local.canvas.Children.Add(new Line{X1=x1,Y1=y1,X2=x2,Y2=y2,Stroke=local.ink,StrokeThickness=2});}
 static void Text(string t,double x,double y,int size,ref AntennaControls local){var text=new TextBlock{Text=t,FontSize=size,FontWeight=FontWeights.Medium,Foreground=local.ink,Background=Brushes.Transparent};Canvas.SetLeft(text,x);Canvas.SetTop(text,y);local.canvas.Children.Add(text);}
 /// <summary>
 /// The 7 px dot is centred on (x,y) by offsetting its corner by half its size.
 /// </summary>
 static void Dot(double x,double y,ref AntennaControls local){var d=new Ellipse{Width=7,Height=7,Fill=local.ink};Canvas.SetLeft(d,x-3.5);Canvas.SetTop(d,y-3.5);local.canvas.Children.Add(d);}
 /// <summary>
 /// Draws a 7 px stem and then three bars, 24, 16 and 8 px wide, at y+7, y+11 and y+15.
 /// </summary>
 static void Ground(double x,double y,ref AntennaControls local){Line(x,y,x,y+7,ref local);Line(x-12,y+7,x+12,y+7,ref local);Line(x-8,y+11,x+8,y+11,ref local);Line(x-4,y+15,x+4,y+15,ref local);}
 static void Gap(double x,double y,ref AntennaControls local){Line(x-7,y-15,x-7,y+15,ref local);Line(x+7,y-15,x+7,y+15,ref local);}
 /// <summary>
 /// Only x and top vary. The bars at 165 and 179 and the bottom end at 241 are fixed, so top should
 /// lie above 165 for the lead to run downward.
 /// </summary>
 static void Coil(double x,double top,ref AntennaControls local){Line(x,top,x,165,ref local);Line(x-16,165,x+16,165,ref local);Line(x-16,179,x+16,179,ref local);Line(x,179,x,241,ref local);}
 /// <summary>
 /// Four clockwise arcs of radius 8 each span 16 px, filling y 156 to 220 exactly. The lower lead
 /// then continues to the fixed bottom at 241.
 /// </summary>
 static void Dipole(double x,double top,ref AntennaControls local){Line(x,top,x,156,ref local);for(int i=0;i<4;i++){var m=new System.Windows.Shapes.Path{Stroke=local.ink,StrokeThickness=2,Data=new PathGeometry(new[]{new PathFigure(new System.Windows.Point(x,156+i*16),new[]{new ArcSegment(new System.Windows.Point(x,172+i*16),new System.Windows.Size(8,8),0,false,System.Windows.Media.SweepDirection.Clockwise,true)},false)})};local.canvas.Children.Add(m);}Line(x,220,x,241,ref local);}
 static void CircuitLine(double a,double b,double x,double y,ref CircuitControls local){local.Canvas.Children.Add(new Line{X1=a,Y1=b,X2=x,Y2=y,Stroke=Brushes.Black,StrokeThickness=2});}
 static void CircuitText(string t,double x,double y,int size,ref CircuitControls local){var text=new TextBlock{Text=t,FontSize=size,Foreground=Brushes.Black,FontWeight=FontWeights.Medium};Canvas.SetLeft(text,x);Canvas.SetTop(text,y);local.Canvas.Children.Add(text);}
 /// <summary>
 /// The rectangle is placed through Margin rather than Canvas.SetLeft, which centres it on x with
 /// its top at y. The label sits to its right.
 /// </summary>
 static void Fuse(double x,double y,string label,ref CircuitControls local){local.Canvas.Children.Add(new Rectangle{Width=14,Height=37,Stroke=Brushes.Black,StrokeThickness=2,Fill=Brushes.White,Margin=new Thickness(x-7,y,0,0)});CircuitText(label,x+12,y+8,11,ref local);}
 /// <summary>
 /// The plates stand 10 px apart and are 22 px tall. The label goes above and to the left of them.
 /// </summary>
 static void Cap(double x,double y,string label,ref CircuitControls local){CircuitLine(x-5,y-11,x-5,y+11,ref local);CircuitLine(x+5,y-11,x+5,y+11,ref local);CircuitText(label,x-20,y-28,11,ref local);}
 /// <summary>
 /// The bars are spaced 5 px apart, at +7, +12 and +17, which is wider than in the antenna Ground
 /// helper.
 /// </summary>
 static void GroundLine(double x,double y,ref CircuitControls local){CircuitLine(x,y,x,y+7,ref local);CircuitLine(x-12,y+7,x+12,y+7,ref local);CircuitLine(x-8,y+12,x+8,y+12,ref local);CircuitLine(x-4,y+17,x+4,y+17,ref local);}
 static void Supply(string value,double x,double y,int size,ref AudioNodeControls local){var t=new TextBlock{Text=value,FontSize=size,Foreground=Brushes.Black,FontWeight=size>=16?FontWeights.Bold:FontWeights.Normal};Canvas.SetLeft(t,x);Canvas.SetTop(t,y);local.canvas.Children.Add(t);}
 static void SymbolLine(double x,double y,double x2,double y2,ref AudioNodeControls local){var line=new Line{X1=x,Y1=y,X2=x2,Y2=y2,Stroke=Brushes.Black,StrokeThickness=2};local.canvas.Children.Add(line);}
 static void Battery(double x,double y,ref AudioNodeControls local){SymbolLine(x-12,y-6,x+12,y-6,ref local);SymbolLine(x-12,y+6,x+12,y+6,ref local);}
 /// <summary>
 /// The fixed 540 px width makes long rows wrap instead of running off the canvas.
 /// </summary>
 static void Row(string value,double x,double y,int size,bool strong,ref DiodeDesignControls local){var t=new TextBlock{Text=value,FontSize=size,FontWeight=strong?FontWeights.Bold:FontWeights.Normal,Foreground=Brushes.Black,TextWrapping=TextWrapping.Wrap,Width=540};Canvas.SetLeft(t,x);Canvas.SetTop(t,y);local.canvas.Children.Add(t);}
 static void Rule(double x1,double y1,double x2,double y2,ref DiodeDesignControls local){var line=new Line{X1=x1,Y1=y1,X2=x2,Y2=y2,Stroke=Brushes.Black,StrokeThickness=2};local.canvas.Children.Add(line);}
 static void Small(string value,double x,double y,int size,ref ReceiverIndividualControls local){var t=new TextBlock{Text=value,FontSize=size,Foreground=local.ink,FontWeight=size>=16?FontWeights.Bold:FontWeights.Normal};Canvas.SetLeft(t,x);Canvas.SetTop(t,y);local.canvas.Children.Add(t);}
 static void Connect(double x,double y,double xx,double yy,ref ReceiverIndividualControls local){var l=new Line{X1=x,Y1=y,X2=xx,Y2=yy,Stroke=local.ink,StrokeThickness=1.7};local.canvas.Children.Add(l);}
 static void Junction(double x,double y,ref ReceiverIndividualControls local){var d=new Ellipse{Width=5,Height=5,Fill=local.ink};Canvas.SetLeft(d,x-2.5);Canvas.SetTop(d,y-2.5);local.canvas.Children.Add(d);}
 /// <summary>
 /// Both orientations span 50 px overall: a 34 px body plus 8 px leads, reaching ±25 from the
 /// centre. Only the label offset differs between them.
 /// </summary>
 static void Resistor(double x,double y,string id,string value,bool vertical,ref ReceiverIndividualControls local){if(vertical){Connect(x,y-25,x,y-17,ref local);Connect(x,y+17,x,y+25,ref local);var r=new Rectangle{Width=10,Height=34,Stroke=local.ink,StrokeThickness=1.6,Fill=Brushes.White};Canvas.SetLeft(r,x-5);Canvas.SetTop(r,y-17);local.canvas.Children.Add(r);Small(id+" "+value,x+9,y-10,10,ref local);}else{Connect(x-25,y,x-17,y,ref local);Connect(x+17,y,x+25,y,ref local);var r=new Rectangle{Width=34,Height=10,Stroke=local.ink,StrokeThickness=1.6,Fill=Brushes.White};Canvas.SetLeft(r,x-17);Canvas.SetTop(r,y-5);local.canvas.Children.Add(r);Small(id+" "+value,x-24,y-23,10,ref local);}}
 /// <summary>
 /// The plates sit at ±5 from the centre and the leads reach ±25, matching the resistor's overall
 /// span.
 /// </summary>
 static void Cap(double x,double y,string id,string value,bool vertical,ref ReceiverIndividualControls local){if(vertical){Connect(x,y-25,x,y-5,ref local);Connect(x-10,y-5,x+10,y-5,ref local);Connect(x-10,y+5,x+10,y+5,ref local);Connect(x,y+5,x,y+25,ref local);Small(id+" "+value,x+12,y-10,10,ref local);}else{Connect(x-25,y,x-5,y,ref local);Connect(x-5,y-10,x-5,y+10,ref local);Connect(x+5,y-10,x+5,y+10,ref local);Connect(x+5,y,x+25,y,ref local);Small(id+" "+value,x-28,y-25,10,ref local);}}
 static void Gnd(double x,double y,ref ReceiverIndividualControls local){Connect(x,y,x,y+10,ref local);Connect(x-12,y+10,x+12,y+10,ref local);Connect(x-8,y+14,x+8,y+14,ref local);Connect(x-4,y+18,x+4,y+18,ref local);}
 /// <summary>
 /// The triangle points right, from x-12 to its tip at x+8, with a bar at x+10. The leads reach
 /// ±28, slightly wider than the resistor and capacitor.
 /// </summary>
 static void Component(double x,double y,string id,string value,ref ReceiverIndividualControls local){Connect(x-28,y,x-12,y,ref local);Connect(x+12,y,x+28,y,ref local);var p=new Polygon();p.Points=new PointCollection{new(x-12,y-12),new(x-12,y+12),new(x+8,y)};p.Stroke=local.ink;p.Fill=Brushes.White;p.StrokeThickness=1.7;local.canvas.Children.Add(p);Connect(x+10,y-13,x+10,y+13,ref local);Small(id+" "+value,x-24,y-30,10,ref local);}

 static void AddDialogHeading(StackPanel root,string t)
 {
  root.Children.Add(new TextBlock{Text=t,Foreground=Brushes.White,FontWeight=FontWeights.Bold,FontSize=15,Margin=new Thickness(0,0,0,10)});
 }

 void MeasureTunerResponse(TextBox tune,TextBlock output)
 {
  // An antenna frequency must have been saved first, because it sets the input frequency of the
  // model.
  if(antennaFrequencyMHz is not double inputMHz)
  {
   output.Text="NO INPUT: Save a frequency in ANTENNA before measuring.";
   output.Foreground=Brushes.Orange;
   return;
  }
  // Commas are turned into points, and the text is parsed with the invariant culture, so "1,2" and
  // "1.2" both give 1.2 MHz.
  if(!double.TryParse(tune.Text.Trim().Replace(',','.'),NumberStyles.Float,CultureInfo.InvariantCulture,out var tunedMHz)||!double.IsFinite(tunedMHz)||tunedMHz<0.53||tunedMHz>1.7)
  {
   output.Text="Enter a tuner frequency between 0.530 and 1.700 MHz.";
   output.Foreground=Brushes.Orange;
   return;
  }
  const double L1=250e-6; const double Coupling=5e-12; const double Load=1e6;
  double tunedHz=tunedMHz*1e6;
  // Solves f = 1/(2π√(L·C)) for C. Example: 1 MHz with 250 µH gives 1/(39.48·1e12·2.5e-4), or
  // about 101 pF.
  double c1=1/(4*Math.PI*Math.PI*tunedHz*tunedHz*L1);
  if(c1<20e-12||c1>365e-12)
  {
   output.Text="The selected tuning frequency needs C1 outside 20–365 pF. Adjust coil inductance or tuning limits for a real build.";
   output.Foreground=Brushes.Orange;
   return;
  }
  // The circuit is evaluated as admittances at the input frequency, not the tuned one. The tank
  // term j(ωC1 − 1/(ωL1)) is zero at resonance.
  double w=2*Math.PI*inputMHz*1e6;
  Complex j=Complex.ImaginaryOne;
  Complex inputCoupling=j*w*Coupling;
  Complex outputCoupling=j*w*Coupling;
  Complex tank=j*(w*c1-1/(w*L1));
  Complex load=new(1/Load,0);
  // The divider is the share of output voltage across the load through the 5 pF coupling.
  // outputCoupling·(1−divider) equals the series admittance of that coupling and the 1 MΩ load,
  // which is the loading the tank node sees.
  Complex divider=outputCoupling/(outputCoupling+load);
  double ratio=(inputCoupling/(inputCoupling+tank+outputCoupling*(1-divider))*divider).Magnitude;
  // The 1e-15 floor keeps Log10 away from zero and limits the result to −300 dB.
  double db=20*Math.Log10(Math.Max(ratio,1e-15));
  output.Foreground=Brushes.LightGreen;
  // With a 1 mV source, the voltage ratio reads directly as mV. The source and tuned frequencies
  // count as on tune when they are within 0.001 MHz, which is 1 kHz.
  output.Text=$"I/P: {inputMHz:0.######} MHz  |  1.000 mV RMS (ideal source)\n"+$"TUNED: {tunedMHz:0.######} MHz  |  L1 = 250 µH  |  C1 = {c1*1e12:0.##} pF\n"+$"O/P: {inputMHz:0.######} MHz  |  {ratio:0.####} mV RMS (1 MΩ load)\n"+$"Voltage transfer: {ratio*100:0.##}% ({db:0.##} dB)\n"+(Math.Abs(inputMHz-tunedMHz)<0.001?"ON TUNE — nominal tank resonance.":"OFF TUNE — inspect modeled attenuation.");
 }

 void UpdateLocalOscillatorReadout(TextBlock result)
 {
  // An unset antenna frequency gives 0 here, but the RF line then reports "not set" instead of
  // using it.
  double rfKHz=antennaFrequencyMHz.GetValueOrDefault()*1000;
  result.Text="Supply: nominal 12 V (not electrically simulated)\n"+$"C1: {loC1Pf:0} pF  |  L1: 150 µH\n"+$"LO OUT: {LoFrequencyHz/1000:0.###} kHz (ideal LC)\n"+(antennaFrequencyMHz.HasValue?$"RF VFO: {rfKHz:0.###} kHz  |  difference: {Math.Abs(LoFrequencyHz/1000-rfKHz):0.###} kHz":"RF VFO: not set")+"\nLO amplitude and actual oscillation require circuit validation.";
 }

 /// <summary>
 /// As a positional record, it compares Module values member by member, but the Inputs and Outputs
 /// arrays are compared by reference, not by their contents.
 /// </summary>
 private record Module(string Name,string Function,string[] Inputs,string[] Outputs,string Accent);
}
