/*
 * Draws and animates the workbench links between stages, and builds the RF amplifier, mixer and
 * local oscillator dialogs and the LO tuning control. PositionRfLink and PositionAmplifierLink
 * sample the same curve, from a source's output point to a target's input point, and bend wave
 * polylines sideways along its normal. Both use the shared rfPhase, so their waves move together
 * as it changes. The LO's C1 lives in loC1Pf and is changed here only through SetLoCap, which
 * refreshes the readout and the open scope; LoFrequencyHz derives the LO frequency from it. The
 * test dialogs read antennaFrequencyMHz, which is null until an ANTENNA frequency is saved.
 */
namespace RenneRen;

using RenneRen.Workbench;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Animation;

public partial class MainWindow : Window
{
    /// <summary>
    /// Redraws the antenna-to-tuner link: the straight trace, the cable polyline, the label and one
    /// wavy polyline per entry of rfWaves. Unless a link exists and both ends are set, it returns
    /// without touching anything, so the old geometry stays as it was.
    /// </summary>
    void PositionRfLink()
    {
        if (!linkIsConnected || linkedAntenna is null || linkedTuner is null) return;
        var from=OutputPoint(linkedAntenna); var to=InputPoint(linkedTuner);
        double sx=from.X, sy=from.Y, ex=to.X, ey=to.Y;
        rfTrace.X1=sx; rfTrace.Y1=sy; rfTrace.X2=ex; rfTrace.Y2=ey;
        // The cable polyline is rebuilt only when cableIsExplicit is set; otherwise its points are
        // left as they were.
        if (cableIsExplicit) flexibleCable.Points=MakeCablePoints(from,to);
        // Shifts the label 44 px left of the midpoint and 31 px above the higher end, so it sits
        // over the middle of the link.
        Canvas.SetLeft(rfLabel,(sx+ex)/2-44); Canvas.SetTop(rfLabel,Math.Min(sy,ey)-31);
        for (int i=0;i<rfWaves.Length;i++)
        {
            const int count=96;
            var pts=new PointCollection();
            for (int j=0;j<=count;j++)
            {
                double u=j/(double)count;
                var pos=CurvePoint(from,to,u); var t=CurveTangent(from,to,u);
                // Floored at 0.001 so that a zero-length tangent cannot cause a division by zero
                // below.
                double len=Math.Max(.001,Math.Sqrt(t.X*t.X+t.Y*t.Y));
                // Rises linearly from 0 at each end to 1 at u = 1/12 and stays at 1 in between, so
                // every trace starts and ends exactly on the jacks; for example, u = 0.05 gives
                // 0.6.
                double envelope=Math.Min(1,Math.Min(u,1-u)*12);
                // Spreads the traces into parallel lanes 15 px apart, centred on index 1.5. With
                // four traces the offsets are −22.5, −7.5, 7.5 and 22.5 px, scaled down by the
                // envelope near the ends.
                double lane=(i-1.5)*15*envelope;
                // Trace i carries i + 3 sine cycles along the link at 5 px amplitude, and the
                // phase term slides the ripple along as rfPhase changes.
                double ripple=5*envelope*Math.Sin(2*Math.PI*((i+3)*u-rfPhase*1.6));
                double offset=lane+ripple;
                // Moves the curve point along the unit normal (−t.Y, t.X)/len, so the offsets stay
                // perpendicular to the curve however it bends.
                pts.Add(new Point(pos.X-t.Y/len*offset, pos.Y+t.X/len*offset));
            }
            rfWaves[i].Points=pts;
        }
    }
    /// <summary>
    /// Builds a fixed, non-interactive schematic on a 580×345 canvas. Four local helpers add text,
    /// wires, zigzag resistors, capacitor plates and ground symbols at absolute coordinates, each
    /// appending to the same canvas in call order, so later shapes paint over earlier ones.
    /// </summary>
    static UIElement CreateAmplifierComponents()
    {
        var drawing=new Canvas{Width=580,Height=345,Background=Brushes.WhiteSmoke};
        // The drawing is not hit-testable, so mouse input passes through it to whatever lies
        // beneath.
        drawing.IsHitTestVisible=false;
        T("RF AMPLIFIER — 12 V COMMON-EMITTER PROTOTYPE",38,10,17);
        T("MW BAND · PROPOSED CONSTRUCTION CIRCUIT · NOT RF-VALIDATED",38,36,11);
        T("RF IN",9,132,12);
        L(54,146,103,146);
        Cap(103,146,"C1 1 nF");
        L(108,146,188,146);
        L(188,146,236,146);
        // The transistor circle is placed by its Margin rather than by canvas attached properties;
        // inside a Canvas, that margin offsets it from the origin.
        drawing.Children.Add(new Ellipse{Width=60,Height=60,Stroke=Brushes.Black,StrokeThickness=2,Fill=Brushes.White,Margin=new Thickness(234,116,0,0)});
        L(246,126,246,167);
        L(236,146,246,146);
        L(246,135,276,118);
        L(246,159,276,177);
        L(270,169,276,177);
        L(276,177,268,174);
        T("Q1",255,129,11);T("2N3904",292,143,11);
        // Res draws 38 px downward from its anchor, so R3 spans y 59 to 97 and meets the collector
        // wire at 97.
        L(276,118,276,97);Res(276,59,"R3 2.2 kΩ");
        L(276,59,276,49);L(276,49,400,49);
        T("+12 V DC",407,41,12);T("C4 100 nF",412,156,11);
        L(400,49,400,160);
        L(395,160,405,160);L(395,165,405,165);
        L(400,165,400,228);Gnd(400,228);
        L(276,177,276,191);Res(276,191,"R4 470 Ω");
        L(276,228,276,234);Gnd(276,234);
        L(276,97,352,97);Cap(352,97,"C2 1 nF");
        L(357,97,504,97);
        T("RF OUT",504,82,12);
        // The R1/R2 divider: R1 hangs from the supply line at y 49 down to the base wire, and R2
        // runs from the base wire down to ground.
        L(188,146,188,91);Res(188,54,"R1 100 kΩ");
        L(188,54,188,49);L(188,49,276,49);
        L(213,146,213,184);Res(213,184,"R2 22 kΩ");
        L(213,221,213,234);Gnd(213,234);
        T("TP-IN",52,163,11);T("TP-OUT",470,113,11);T("TP-GND",305,267,11);
        T("Shared ground for supply, source and measurement",43,295,12);
        T("Input/output: 1 MΩ high-impedance probes; short RF leads",43,316,11);
        return drawing;

        void T(string t,double x,double y,double s){drawing.Children.Add(new TextBlock{Text=t,FontSize=s,Foreground=Brushes.Black,FontWeight=FontWeights.Bold}.Put(x,y));}
        void L(double a,double b,double c,double d){drawing.Children.Add(new Line{X1=a,Y1=b,X2=c,Y2=d,Stroke=Brushes.Black,StrokeThickness=2});}
        // Res draws an eight-point zigzag, 14 px wide and 38 px tall, starting at (x, y), and puts
        // its label 17 px to the right.
        void Res(double x,double y,string label){
            drawing.Children.Add(new Polyline
            {
                Points=new PointCollection(new[]{new Point(x,y),new Point(x+7,y+4),new Point(x-7,y+10),new Point(x+7,y+16),new Point(x-7,y+22),new Point(x+7,y+28),new Point(x-7,y+34),new Point(x,y+38)}),
                Stroke=Brushes.Black,StrokeThickness=2,Fill=Brushes.WhiteSmoke
            });
            T(label,x+17,y-6,10);
        }
        // Cap draws two 10 px vertical plates at x and x + 5, which is why callers resume the wire
        // at x + 5. The label goes above and to the left.
        void Cap(double x,double y,string label){L(x,y-5,x,y+5);L(x+5,y-5,x+5,y+5);T(label,x-22,y-22,10);}
        // Gnd draws three horizontal bars 3 px apart, each 8 px shorter than the one above, all
        // centred on x.
        void Gnd(double x,double y){for(int i=0;i<3;i++)L(x-8+i*4,y+i*3,x+8-i*4,y+i*3);}
    }
    /// <summary>
    /// Shows the fixed amplifier parts list in a modal, read-only, wrapping text box. The
    /// monospaced font keeps the columns in the text aligned.
    /// </summary>
    void ShowRfAmplifierPartsList()
    {
        var window=new Window{Title="MELDANIX RadioLab — RF AMPLIFIER PARTS LIST",Owner=this,Width=610,Height=510,WindowStartupLocation=WindowStartupLocation.CenterOwner,Background=Brushes.FloralWhite};
        window.Content=new TextBox{
            IsReadOnly=true,TextWrapping=TextWrapping.Wrap,VerticalScrollBarVisibility=ScrollBarVisibility.Auto,Margin=new Thickness(14),
            FontFamily=new FontFamily("Consolas"),FontSize=14,Text="RF AMPLIFIER — PROPOSED MW-BAND PROTOTYPE\n\nQ1      2N3904 NPN transistor         1\nR1      100 kΩ 1/4 W resistor         1\nR2      22 kΩ 1/4 W resistor          1\nR3      2.2 kΩ 1/4 W resistor         1\nR4      470 Ω 1/4 W resistor          1\nC1      1 nF ceramic capacitor       1\nC2      1 nF ceramic capacitor       1\nC4      100 nF supply bypass         1\nSUPPLY  regulated +12 V DC           1\nPCB     RF-friendly prototyping board 1\nTP-IN / TP-OUT / GND test points\n\nConnect common ground. Observe Q1 pinout for the exact part.\nDo not use a solderless breadboard for final RF validation.\nThis is an unverified starting circuit; verify bias, gain,\nstability and loading using physical measurements before PCB fabrication."
        };
        window.ShowDialog();
    }
    void ShowMixerPartsList()
    {
        var win=new Window{Title="MELDANIX RadioLab — MIXER PARTS LIST",Owner=this,Width=650,Height=480,MinWidth=570,MinHeight=380,
            WindowStartupLocation=WindowStartupLocation.CenterOwner,ShowInTaskbar=false,
            Background=Brushes.WhiteSmoke};
        var close=new Button{Content="CLOSE",Padding=new Thickness(18,6,18,6),HorizontalAlignment=HorizontalAlignment.Right,Margin=new Thickness(0,10,0,0)};
        close.Click+=(_,_)=>win.Close();
        // The close button is docked to the bottom and added before the scroll viewer, because a
        // DockPanel lets only its last child fill the remaining space.
        DockPanel.SetDock(close,Dock.Bottom);
        var panel=new DockPanel{Margin=new Thickness(18)};
        panel.Children.Add(close);
        var text=new TextBlock{
            TextWrapping=TextWrapping.Wrap,FontSize=14,Foreground=Brushes.Black,
            Text="MIXER — DOUBLE-BALANCED DIODE RING (PROTOTYPE)\n\n"+
                 "REFERENCE    QUANTITY    PART / VALUE\n"+
                 "D1–D4             4                  BAT54 Schottky diodes (match and check polarity)\n"+
                 "T1                   1                  RF coupling transformer, candidate FT37-43\n"+
                 "T2                   1                  IF/output transformer, candidate FT37-43\n"+
                 "RF IN               1                  Nominal 50 Ω RF input interface\n"+
                 "LO IN               1                  Nominal 50 Ω LO input interface\n"+
                 "IF OUT             1                  455 kHz IF output interface / filter connection\n\n"+
                 "BUILD NOTES\n"+
                 "T1 — RF TRANSFORMER\n"+
                 "Purpose: balanced RF coupling into the diode switching network.\n"+
                 "Candidate core: FT37-43 ferrite toroid, material 43.\n"+
                 "Candidate wire: AWG 30 enamelled copper (approximately 0.25 mm).\n"+
                 "Candidate winding: 8 turns bifilar with two equal insulated wires. Mark winding starts. Verify polarity before forming a centre tap. Nominal target: 1:1 balanced coupling; impedance is load-dependent.\n\n"+
                 "T2 — IF / OUTPUT TRANSFORMER\n"+
                 "Purpose: balanced diode-ring output coupling to the 455 kHz IF port.\n"+
                 "Candidate core: FT37-43 ferrite toroid, material 43.\n"+
                 "Candidate wire: AWG 30 enamelled copper.\n"+
                 "Candidate winding: 8 turns bifilar, equal lengths. Identify winding starts/finishes and verify phase and centre tap. Nominal target: 1:1 balanced coupling; confirm loss and impedance.\n\n"+
                 "RF IN / LO IN are nominal 50 Ω laboratory interfaces. IF OUT requires a separately designed 455 kHz IF filter/load.\n\n"+
                 "IMPORTANT: These are candidate transformer instructions, NOT electrically verified specifications. Diode orientation, mixer topology, centre taps, LO drive, matching and conversion loss all require schematic review and bench validation before construction."
        };
        panel.Children.Add(new ScrollViewer{Content=text,VerticalScrollBarVisibility=ScrollBarVisibility.Auto});
        win.Content=panel;
        win.ShowDialog();
    }
    /// <summary>
    /// Builds a modal dialog whose button computes RF, LO and mixing-product frequencies. It reads
    /// the saved antenna frequency, the LO tuning and the two connection flags afresh on each
    /// click.
    /// </summary>
    void ShowMixerTest()
    {
        var win=new Window{
            Title="MELDANIX RadioLab — MIXER TEST I/P–O/P",Owner=this,Width=620,Height=420,
            WindowStartupLocation=WindowStartupLocation.CenterOwner,Background=Brushes.FloralWhite
        };
        var panel=new StackPanel{Margin=new Thickness(20)};
        panel.Children.Add(new TextBlock{Text="MIXER — RF / LO INPUTS AND IF OUTPUT",FontWeight=FontWeights.Bold,FontSize=17});
        var readout=new TextBlock{Margin=new Thickness(0,16,0,12),TextWrapping=TextWrapping.Wrap,FontSize=14};
        panel.Children.Add(readout);
        var button=new Button{Content="MEASURE I/P–O/P",Padding=new Thickness(10),Width=185,HorizontalAlignment=HorizontalAlignment.Left};
        button.Click+=(_,_)=>
        {
            // Without a saved antenna frequency, the readout shows only a message and no LO
            // values.
            if(antennaFrequencyMHz is not {} rf){readout.Text="RF IN: No ANTENNA VFO frequency available.";return;}
            double lo=LoFrequencyHz/1e6;
            readout.Text=$"RF IN: {rf:0.000} MHz  |  {(mixerRfConnected?"CONNECTED":"NOT CONNECTED")}\n"+
                $"LO IN: {lo:0.000} MHz (independently tuned LO)  |  {(mixerLoConnected?"CONNECTED":"NOT CONNECTED")}\n"+
                $"Difference product: {Math.Abs(lo-rf)*1000:0} kHz\n"+
                $"Sum product: {(lo+rf)*1000:0} kHz\n"+
                $"IF OUT: nominal 455 kHz only when both inputs are present.\n\n"+
                "Frequencies are educational calculations; amplitude and conversion loss are not measured.";
        };
        // Raising the click once fills the readout before the dialog appears, reusing the button's
        // own handler.
        panel.Children.Add(button);button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        win.Content=panel;win.ShowDialog();
    }
    /// <summary>
    /// Modal RF amplifier dialog: the top readout is computed once when the dialog is built, while
    /// the button re-reads antennaFrequencyMHz on each click.
    /// </summary>
    void ShowRfAmplifierTest()
    {
        var win=new Window{Title="MELDANIX RadioLab — RF AMPLIFIER I/P–O/P",Owner=this,Width=540,Height=370,WindowStartupLocation=WindowStartupLocation.CenterOwner,Background=Brushes.FloralWhite};
        var panel=new StackPanel{Margin=new Thickness(20)};panel.Children.Add(new TextBlock{Text="RF AMPLIFIER — EDUCATIONAL I/P–O/P ESTIMATE",FontSize=17,FontWeight=FontWeights.Bold,TextWrapping=TextWrapping.Wrap});
        var readout=new TextBlock{Margin=new Thickness(0,16,0,10),FontSize=14,Text=antennaFrequencyMHz is double fMHz
            ?$"I/P carrier: {fMHz:0.######} MHz (from saved ANTENNA)\nAssumed source: 1.000 mV RMS"
            :"NO ANTENNA FREQUENCY SAVED — select ANTENNA first."};
        panel.Children.Add(readout);
        var output=new TextBlock{Margin=new Thickness(0,10,0,10),TextWrapping=TextWrapping.Wrap,FontSize=14};panel.Children.Add(output);
        var test=new Button{Content="MEASURE I/P–O/P",Padding=new Thickness(10),Width=185,HorizontalAlignment=HorizontalAlignment.Left};
        test.Click+=(_,_)=>{
            if(antennaFrequencyMHz is not {} fMHzLocal){output.Text="No input signal: save ANTENNA frequency first.";return;}
            // The range check is inclusive, so 0.53 and 1.7 MHz themselves pass; even then the
            // output states no amplitude figure.
            if(fMHzLocal<0.53 || fMHzLocal>1.7){output.Text="Outside the proposed MW-band prototype range (0.530–1.700 MHz). No validated gain prediction.";return;}
            output.Text=$"I/P: {fMHzLocal:0.######} MHz · 1.000 mV RMS (assumed)\n"+
                $"O/P carrier: {fMHzLocal:0.######} MHz (frequency unchanged)\n"+
                "O/P amplitude: NOT YET VERIFIED — measure on hardware.\n"+
                "Bias, loading, gain and RF stability must be established on the physical prototype.";
        };
        panel.Children.Add(test);panel.Children.Add(new TextBlock{Margin=new Thickness(0,18,0,0),TextWrapping=TextWrapping.Wrap,Text="This is a construction-stage test checklist, not a SPICE simulation or live instrument reading.",Foreground=Brushes.DarkSlateGray});
        win.Content=panel;win.ShowDialog();
    }
    /// <summary>
    /// Redraws the amplifier link as a single wave polyline. If either end is no longer among the
    /// workbench's children, the link is dropped: the flag is cleared and the cable and waves are
    /// collapsed, so later calls return at the first check.
    /// </summary>
    void PositionAmplifierLink()
    {
        if(!amplifierConnected || amplifierSource is null || amplifierTarget is null)return;
        if(!Workbench.Children.Contains(amplifierSource)||!Workbench.Children.Contains(amplifierTarget))
        {
            amplifierConnected=false;
            amplifierCable.Visibility=Visibility.Collapsed;
            foreach(var wave in amplifierWaves)wave.Visibility=Visibility.Collapsed;
            return;
        }
        var start=OutputPoint(amplifierSource);var end=InputPoint(amplifierTarget);
        // The cable is collapsed on every redraw; only the wave is shown for this link.
        amplifierCable.Visibility=Visibility.Collapsed;
        var points=new PointCollection();
        const int count=96;
        for(int i=0;i<=count;i++)
        {
            double u=i/(double)count;
            var pos=CurvePoint(start,end,u);var t=CurveTangent(start,end,u);
            double len=Math.Max(.001,Math.Sqrt(t.X*t.X+t.Y*t.Y));
            // The sin(πu) factor pins the wave to 0 at both ends and peaks at 8 px mid-link. Four
            // cycles run along it, sliding with rfPhase at the same rate as the RF link's ripples.
            double transverse=8*Math.Sin(Math.PI*u)*Math.Sin(2*Math.PI*(4*u-rfPhase*1.6));
            points.Add(new Point(pos.X-t.Y/len*transverse,pos.Y+t.X/len*transverse));
        }
        amplifierWaves[0].Points=points;amplifierWaves[0].Visibility=Visibility.Visible;
    }
    /// <summary>
    /// Ideal LC resonance 1/(2π√(LC)), with L = 150 µH and C1 converted from pF to farads. For
    /// example, 116 pF gives about 1.207 MHz, and the 23 and 175 pF limits give about 2.710 and
    /// 0.982 MHz.
    /// </summary>
    double LoFrequencyHz =>
        1 / (2*Math.PI*Math.Sqrt(150e-6*loC1Pf*1e-12));
void SetLoCap(double pf)
    {
        // Rounds to whole picofarads before clamping to 23–175, so a wheel step past either limit
        // leaves the value where it was.
        loC1Pf=Math.Clamp(Math.Round(pf),23,175);
        // The readout is null until CreateLoCapControl has run, so this method can be called
        // before the control exists.
        if(loC1Readout!=null)
            loC1Readout.Text=$"C1 = {loC1Pf:0} pF\nf₀ ≈ {LoFrequencyHz/1000.0:0} kHz";
        // The scope is refreshed after every change; this does nothing while the scope is closed.
        RefreshScopeSignal();
    }

    /// <summary>
    /// A transparent, hit-testable host for the LO's C1. Clicking it highlights the border, and
    /// each wheel event steps C1 by one picofarad through SetLoCap.
    /// </summary>
    UIElement CreateLoCapControl()
    {
        var host=new Grid{Width=175,Height=115,Background=Brushes.Transparent,Cursor=Cursors.Hand,
            ToolTip="Select C1; wheel changes LO capacitance by 1 pF."};

        var border=new Border{BorderBrush=Brushes.Transparent,BorderThickness=new Thickness(2),
            CornerRadius=new CornerRadius(5),IsHitTestVisible=false};
        loC1Highlight=border;
        host.Children.Add(border);

        loC1Readout=new TextBlock{Foreground=Brushes.DarkGoldenrod,Background=Brushes.WhiteSmoke,FontSize=12,
            FontWeight=FontWeights.Bold,TextAlignment=TextAlignment.Center,
            HorizontalAlignment=HorizontalAlignment.Center,VerticalAlignment=VerticalAlignment.Bottom,
            IsHitTestVisible=false};
        host.Children.Add(loC1Readout);

        host.PreviewMouseLeftButtonDown+=(_,e)=>
        {
            border.BorderBrush=Brushes.Goldenrod;
            // Marking the tunnelling press handled also marks the matching bubbling press handled,
            // so ordinary handlers on the host and its ancestors do not receive it.
            e.Handled=true;
        };
        host.PreviewMouseWheel+=(_,e)=>
        {
            border.BorderBrush=Brushes.Goldenrod;
            // Turning the wheel forward lowers C1 and so raises the LO frequency. Every event
            // moves exactly 1 pF, whatever the size of Delta.
            SetLoCap(loC1Pf+(e.Delta>0?-1:1));
            e.Handled=true;
        };
        // Runs once with the current value to fill the new readout and to normalise loC1Pf.
        SetLoCap(loC1Pf);
        return host;
    }
    /// <summary>
    /// Modal LO parts list, laid out like the mixer's: the close button is docked at the bottom and
    /// the scrollable text fills the rest.
    /// </summary>
    void ShowLoPartsList()
    {
        var win=new Window{
            Title="MELDANIX RadioLab — LOCAL OSCILLATOR PARTS LIST",
            Owner=this,Width=650,Height=480,MinWidth=570,MinHeight=380,
            WindowStartupLocation=WindowStartupLocation.CenterOwner,
            ShowInTaskbar=false,Background=Brushes.WhiteSmoke
        };
        var close=new Button{Content="CLOSE",Padding=new Thickness(18,6,18,6),
            HorizontalAlignment=HorizontalAlignment.Right,Margin=new Thickness(0,10,0,0)};
        close.Click+=(_,_)=>win.Close();
        DockPanel.SetDock(close,Dock.Bottom);

        var panel=new DockPanel{Margin=new Thickness(18)};
        panel.Children.Add(close);
        var text=new TextBlock{
            TextWrapping=TextWrapping.Wrap,FontSize=14,Foreground=Brushes.Black,
            Text=
            "LOCAL OSCILLATOR — LC COLPITTS PROTOTYPE\n\n"+
            "REFERENCE    QUANTITY    PART / VALUE\n"+
            "Q1                   1                  2N3904 NPN transistor\n"+
            "L1                    1                  150 µH RF inductor (measure inductance)\n"+
            "C1                   1                  23–175 pF variable capacitor (air/NP0)\n"+
            "C2                   1                  100 pF NP0 capacitor (feedback candidate)\n"+
            "C3                   1                  1 nF NP0 capacitor (feedback candidate)\n"+
            "C4                   1                  10 pF NP0 capacitor (LO output coupling)\n"+
            "R1                    1                  47 kΩ resistor (bias candidate)\n"+
            "R2                    1                  10 kΩ resistor (bias candidate)\n"+
            "VCC                 1                  Regulated 12 V DC supply (proposed)\n"+
            "GND                 1                  Common RF ground / shield\n\n"+
            "BUILD NOTES\n"+
            "The independent C1 control adjusts the ideal L1/C1 resonant frequency. Nominal ideal tuning range: approximately 0.98–2.71 MHz, before stray capacitance and transistor loading. For a 750 kHz RF station, the target high-side LO is 1205 kHz (approximately 116 pF using the ideal formula).\n\n"+
            "Supply bypassing, current limiting, transistor bias, feedback ratio, tank loading, output coupling and buffering require electrical design and measurement before a physical build.\n\n"+
            "IMPORTANT: Illustrative prototype only, NOT a hardware-validated transistor oscillator or construction wiring diagram."
        };
        panel.Children.Add(new ScrollViewer{Content=text,VerticalScrollBarVisibility=ScrollBarVisibility.Auto});
        win.Content=panel;
        win.ShowDialog();
    }
}
