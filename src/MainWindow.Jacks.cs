/*
 * Builds the workbench jacks, a fixed drawing of the RF tuner circuit, hover help popups for
 * signal stages, and zoom controls for the selected board. MakeJack uses the stage string to pick
 * one of three popup builders. Each builder wraps its content in a Popup and adds it to
 * scopeHelpPopups. Hovering opens the popup only when scopeHelpEnabled is set, and a 350 ms
 * DispatcherTimer closes it once the pointer has left both the jack and the popup. The zoom
 * methods resize selectedBoard relative to its entry in originalBoardSizes, keep its centre, clamp
 * the scale to 30–150% and then call UpdateRfConnection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace RenneRen
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Returns a 38×54 transparent hit area holding a label over a gold ring. The -10
        /// horizontal margins let it overhang the neighbouring layout by 10 px on each side.
        /// </summary>
        UIElement MakeJack(string text, HorizontalAlignment alignment, Action clicked,
            VerticalAlignment vertical=VerticalAlignment.Center,string? signalStage=null)
        {
            var border=new Border{
                Width=38,Height=54,Background=Brushes.Transparent,
                HorizontalAlignment=alignment,VerticalAlignment=vertical,
                Margin=new Thickness(-10,0,-10,0),Cursor=Cursors.Hand,
                ToolTip=text=="IN"?"Click to attach RF cable":"Click to start RF cable"
            };
            // A stage string replaces the plain tooltip with a popup. "ANTENNA INPUT" gets the
            // analyzer popup. "INPUT:" plus a stage name gets an input popup; Substring(6) strips
            // the six-character prefix, so "INPUT:MIXER" becomes "MIXER". Any other string is
            // treated as an output stage name.
            if(signalStage!=null){
                border.ToolTip=null;
                if(signalStage=="ANTENNA INPUT") AttachAntennaInputPopup(border);
                else if(signalStage.StartsWith("INPUT:",StringComparison.Ordinal))
                    AttachStageInputPopup(border,signalStage.Substring(6));
                else AttachScrollableSignalPopup(border,signalStage);
                // The probe receives the raw string, including any "INPUT:" prefix.
                border.MouseEnter+=(_,_)=>UpdateScopeProbe(signalStage);
            }
            var stack=new StackPanel{VerticalAlignment=VerticalAlignment.Center,HorizontalAlignment=HorizontalAlignment.Center};
            stack.Children.Add(new TextBlock{
                Text=text,FontSize=10,FontWeight=FontWeights.Bold,
                Foreground=Brushes.White,Background=new SolidColorBrush(Color.FromRgb(15,55,45)),
                TextAlignment=TextAlignment.Center
            });
            stack.Children.Add(new Ellipse{Width=18,Height=18,Fill=Brushes.Gold,Stroke=Brushes.DarkSlateGray,StrokeThickness=3,HorizontalAlignment=HorizontalAlignment.Center});
            border.Child=stack;
            // Handling the tunnelling preview event runs the click action first and stops the
            // matching bubbling MouseLeftButtonDown from reaching ancestor elements.
            border.PreviewMouseLeftButtonDown+=(_,e)=>{clicked();e.Handled=true;};
            return border;
        }
        /// <summary>
        /// Draws a static schematic on a non-hit-testable 580×345 canvas, so it never takes mouse
        /// input. The local functions below share c and ink and use absolute canvas coordinates.
        /// </summary>
        static UIElement CreateRfTunerComponents()
        {
            var c=new Canvas{Width=580,Height=345,Background=Brushes.WhiteSmoke,IsHitTestVisible=false};
            var ink=Brushes.Black;
            T("RF TUNER — REAL MW PASSIVE PRESELECTOR",110,12,18);
            T("BUILD REFERENCE  •  530–1700 kHz  •  NO DC SUPPLY",125,37,12);
            T("RF IN",14,95,13);T("TP-IN",13,116,11);
            L(57,112,104,112);Node(111,112);L(118,112,202,112);T("C2  5 pF",79,74,12);
            // Ground draws a 20 px drop, then bars 44, 28 and 12 px wide. The coil starts at x=202
            // and spans nine 10.3 px arcs, ending near x=294.7.
            L(202,112,461,112);Ground(202,112);Ground(330,112);Coil(202,112);T("L1",163,170,13);T("250 µH",148,189,12);
            Node(330,112);T("C1  VARIABLE",344,155,12);T("20–365 pF",344,174,12);
            L(313,191,345,155);L(338,158,345,155);L(343,163,345,155);
            L(202,241,330,241);Ground(265,241);Ground(265,241);
            L(461,112,478,112);Node(485,112);L(492,112,555,112);
            T("C3",463,72,12);T("5 pF",464,88,12);
            T("RF OUT",508,135,12);T("TP-OUT",508,152,11);
            // Zigzag resistor between y=180 and y=220, drawn as segments alternating 7 px either
            // side of x=535, then grounded at the return rail.
            L(535,112,535,180);L(535,180,528,188);L(528,188,542,196);L(542,196,528,204);L(528,204,542,212);L(542,212,535,220);L(535,220,535,241);Ground(535,241);
            T("RLOAD",477,184,11);T("1 MΩ",479,201,11);T("(scope input)",458,219,10);
            T("GND / SHIELD",207,281,13);
            // The local functions declared after this return are still callable above, because
            // they are declarations rather than statements.
            return c;

            void T(string s,double x,double y,double size)
            {
                var t=new TextBlock{Text=s,Foreground=ink,FontWeight=FontWeights.Bold,FontSize=size};
                Canvas.SetLeft(t,x);Canvas.SetTop(t,y);c.Children.Add(t);
            }
            void L(double x1,double y1,double x2,double y2)
            {
                Add(new Line{X1=x1,Y1=y1,X2=x2,Y2=y2,Stroke=ink,StrokeThickness=3});
            }
            void Node(double x,double y)
            {
                var n=new Ellipse{Width=10,Height=10,Fill=ink};
                Canvas.SetLeft(n,x-5);Canvas.SetTop(n,y-5);Add(n);
            }
            void Ground(double x,double y)
            {
                L(x,y,x,y+20);L(x-22,y+20,x+22,y+20);
                Add(new Line{X1=x-14,Y1=y+28,X2=x+14,Y2=y+28,Stroke=ink,StrokeThickness=2});
                Add(new Line{X1=x-6,Y1=y+36,X2=x+6,Y2=y+36,Stroke=ink,StrokeThickness=2});
            }
            void Coil(double x,double y)
            {
                var p=new Path{Stroke=ink,StrokeThickness=3,Fill=Brushes.Transparent};
                var fig=new PathFigure{StartPoint=new Point(x,y)};
                // Each arc has an x radius of 5.15, half its 10.3 px span, so it is a
                // half-ellipse. Alternating the sweep direction puts successive halves on opposite
                // sides of the baseline, which gives a wave instead of repeated loops.
                for(int i=0;i<9;i++)
                    fig.Segments.Add(new ArcSegment(
                        new Point(x+(i+1)*10.3,y),
                        new Size(5.15,16),0,false,
                        i%2==0?SweepDirection.Clockwise:SweepDirection.Counterclockwise,true));
                p.Data=new PathGeometry{Figures={fig}};
                Add(p);
            }
            void Add(UIElement e){c.Children.Add(e);}
        }
        /// <summary>
        /// Builds the antenna analyzer popup. Its frequency text is refreshed from
        /// NominalFrequencyKhz on every hover, while the traces are drawn once.
        /// </summary>
        void AttachAntennaInputPopup(FrameworkElement target)
        {
            var stack=new StackPanel{Width=385,Margin=new Thickness(10)};
            stack.Children.Add(new TextBlock{
                Text="ANTENNA I/P — SIGNAL ANALYZER",FontSize=16,FontWeight=FontWeights.Bold,
                Foreground=Brushes.DarkSlateGray
            });
            var freq=new TextBlock{Margin=new Thickness(0,7,0,9),Foreground=Brushes.DarkGreen,
                               FontWeight=FontWeights.Bold,FontSize=14};
            stack.Children.Add(freq);
            var canvas=new Canvas{Width=350,Height=115,Background=new SolidColorBrush(Color.FromRgb(22,46,57))};
            var colors=new[]{Color.FromRgb(113,210,228),Color.FromRgb(242,186,94),
                             Color.FromRgb(158,223,144),Color.FromRgb(221,157,226)};
            for(int j=0;j<4;j++)
            {
                var pl=new Polyline{Stroke=new SolidColorBrush(colors[j]),StrokeThickness=1.4,
                                    IsHitTestVisible=false};
                var pc=new PointCollection();
                // Trace j has 8+5j cycles across the 351 points, an amplitude of 9+4j px around
                // y=56 and a phase of 0.7j rad. For example, j=3 gives 23 cycles swinging between
                // y=35 and y=77 inside the 115 px canvas.
                for(int i=0;i<=350;i++)
                {
                    double a=i/350.0;
                    double y=56+Math.Sin(a*Math.PI*2*(8+j*5)+j*.7)*(9+j*4);
                    pc.Add(new Point(i,y));
                }
                pl.Points=pc;canvas.Children.Add(pl);
            }
            stack.Children.Add(canvas);
            stack.Children.Add(new TextBlock{
                Text="Multiple simulated RF signals arriving together",
                Margin=new Thickness(0,7,0,5),
                Foreground=Brushes.SaddleBrown,FontSize=12,FontWeight=FontWeights.SemiBold
            });
            stack.Children.Add(new TextBlock{
                Text="An antenna receives many stations simultaneously. Their radio-frequency waves combine at its terminals. The RF tuner selects the wanted frequency and attenuates unwanted signals. These colored traces are illustrative, not live received stations.",
                TextWrapping=TextWrapping.Wrap,Foreground=Brushes.Black,FontSize=12
            });
            stack.Children.Add(new TextBlock{Text="EDUCATIONAL WAVEFORMS — NOT LIVE ELECTRICAL MEASUREMENTS",
                           Margin=new Thickness(0,10,0,0),FontSize=9,Foreground=Brushes.DimGray});
            var timer=new DispatcherTimer{Interval=TimeSpan.FromMilliseconds(350)};
            var popup=new Popup
            {
                PlacementTarget=target,Placement=PlacementMode.Right,
                HorizontalOffset=8,StaysOpen=true,AllowsTransparency=true,
                Child=new Border
                {
                    Background=new SolidColorBrush(Color.FromRgb(249,240,218)),
                    BorderBrush=Brushes.SaddleBrown,BorderThickness=new Thickness(2),
                    Padding=new Thickness(6),
                }
            };
            // Keep the popup open while its own text is selected/read.
            var scrollViewer = new ScrollViewer {
                Content = stack,
                MaxHeight = 475,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto
            };
            ((Border)popup.Child).Child = scrollViewer;
            // The tick stops the timer first, so the popup closes once instead of on every
            // interval.
            timer.Tick+=(_,_)=>{timer.Stop();popup.IsOpen = false;};

            scopeHelpPopups.Add(popup);
            // Stopping the timer cancels a close that is pending from an earlier leave. The text
            // is rebuilt here so it follows the current nominal frequency, rounded to whole kHz.
            target.MouseEnter += (_, _) =>
            {
                timer.Stop();
                freq.Text=$"Carrier ≈ {NominalFrequencyKhz:0}  kHz\n"+
                          $"This stage amplifies {NominalFrequencyKhz:0} kHz only; all other frequencies remain unwanted.";
                if (scopeHelpEnabled) popup.IsOpen = true;
            };
            // Leaving only starts the 350 ms countdown. Moving onto the popup within that time
            // stops the timer and keeps the popup open.
            target.MouseLeave+=(_,_)=>
            {
                timer.Start();
            };
            // This handler skips the scopeHelpEnabled check. A closed popup cannot receive mouse
            // input, so this only fires while the popup is already shown.
            popup.Child.MouseEnter   += (_, _) => { timer.Stop(); popup.IsOpen = true; };
            popup.Child.MouseLeave   += (_, _) => timer.Start();
            // StaysOpen=true means the popup would otherwise outlive its jack, so unloading closes
            // it and halts the timer.
            target.Unloaded += (_, _) => { timer.Stop(); popup.IsOpen = false; };
        }
        /// <summary>
        /// Shows the help of the preceding stage as this stage's input. Unlisted names, "RF TUNER"
        /// among them, fall back to "ANTENNA".
        /// </summary>
        void AttachStageInputPopup(FrameworkElement target,string stage)
        {
            var timer=new DispatcherTimer{Interval=TimeSpan.FromMilliseconds(350)};
            // Find the existing help content for the stage BEFORE this input
            string previousStage=stage switch
            {
                "RF AMPLIFIER"=>"RF TUNER",
                "MIXER"=>"RF AMPLIFIER",
                "455 kHz IF"=>"MIXER",
                "AM DETECTOR"=>"455 kHz IF",
                "AUDIO AMPLIFIER"=>"AM DETECTOR",
                "SPEAKER"=>"AUDIO AMPLIFIER",
                _=>"ANTENNA"
            };
        
            // Create the same scrollable help content as the stage output
            var helpToolTip = BuildSignalTooltip(previousStage);
            // A WPF element can have only one logical parent. The StackPanel is therefore detached
            // from its ScrollViewer, and the ScrollViewer from the tooltip, before the panel is
            // placed in the new ScrollViewer below.
            var stack=(helpToolTip.Content as ScrollViewer)?.Content as StackPanel;
            if(helpToolTip.Content is ScrollViewer helpScroll)helpScroll.Content=null;
            helpToolTip.Content=null; // Clear before reusing the StackPanel
        
            // If the content is not a ScrollViewer holding a StackPanel, the jack gets no popup at
            // all.
            if(stack==null)return;
        
            // Insert the input label after the analyzer heading
            stack.Children.Insert(1,new TextBlock{
                Text=$"{stage} — INPUT (FROM {previousStage})",
                FontSize=15,FontWeight=FontWeights.Bold,
                Foreground=Brushes.DarkGreen,
                TextWrapping=TextWrapping.Wrap,
                Margin=new Thickness(0,5,0,5)
            });
        
            // Status for pass/fail of arriving wanted signal
            var status=new TextBlock{FontSize=12,FontWeight=FontWeights.Bold,
                Foreground=Brushes.DarkRed,TextWrapping=TextWrapping.Wrap};
            // After both inserts the order is brand heading, input label, status, the previous
            // stage's output title, the scope trace and the fact lines.
            stack.Children.Insert(2,status);
        
            var popup=new Popup
            {
                PlacementTarget=target,Placement=PlacementMode.Right,
                HorizontalOffset=8,StaysOpen=true,AllowsTransparency=true,
                Child=new Border
                {
                    Background=new SolidColorBrush(Color.FromRgb(249,240,218)),
                    BorderBrush=Brushes.SaddleBrown,BorderThickness=new Thickness(2),
                    Padding=new Thickness(5),
                    Child=new ScrollViewer
                    {
                        Content=stack,MaxHeight=450,
                        VerticalScrollBarVisibility=ScrollBarVisibility.Auto
                    }
                }
            };
        
            // The open and close rules match the antenna popup: hover opens only when help is
            // enabled, and a 350 ms delay after leaving both the jack and the popup closes it.
            timer.Tick+=(_,_)=>{timer.Stop();popup.IsOpen=false;};

            scopeHelpPopups.Add(popup);
            target.MouseEnter +=(_, _) => { timer.Stop(); if (scopeHelpEnabled) popup.IsOpen = true; };
            target.MouseLeave +=(_, _) => timer.Start();
            popup.Child.MouseEnter += (_, _) => { timer.Stop(); popup.IsOpen = true; };
            popup.Child.MouseLeave += (_, _) => timer.Start();
            target.Unloaded +=(_,_)=>{timer.Stop();popup.IsOpen=false;};
        }
        /// <summary>
        /// Reads the facts for the stage from signalFacts and builds a scrollable ToolTip. Both
        /// popup builders take its Content out and rehost it instead of showing the ToolTip itself.
        /// </summary>
        static System.Windows.Controls.ToolTip BuildSignalTooltip(string stage)
        {
            var f=signalFacts[stage];
            var stack=new StackPanel{Width=390,Margin=new Thickness(10)};
            void Line(string label,string value)
            {
                stack.Children.Add(new TextBlock{Text=label.ToUpperInvariant(),FontSize=10,
                    FontWeight=FontWeights.Bold,Foreground=Brushes.SaddleBrown,Margin=new Thickness(0,8,0,1)});
                stack.Children.Add(new TextBlock{Text=value,TextWrapping=TextWrapping.Wrap,Foreground=Brushes.Black,FontSize=12});
            }
            stack.Children.Add(new TextBlock{Text="MELDANIX RADIOLAB  •  SIGNAL ANALYZER",
                Foreground=Brushes.DarkGoldenrod,FontSize=11,FontWeight=FontWeights.Bold});
            stack.Children.Add(new TextBlock{Text=$"{stage} — {(stage=="SPEAKER"?"ACOUSTIC OUTPUT":"OUTPUT")}",
                FontSize=17,FontWeight=FontWeights.Bold,Foreground=Brushes.DarkSlateGray,Margin=new Thickness(0,4,0,7)});
            var scope=new Polyline{Stroke=Brushes.DarkCyan,StrokeThickness=1.5,IsHitTestVisible=false};
            var points=new PointCollection();
            // The loop samples 301 points with x running from 0 to 1. The envelope is 0.55±0.40
            // over two cycles for every stage except LOCAL OSCILLATOR, which stays at a constant
            // 1.
            for(int i=0;i<=300;i++){double x=i/300.0;
                double strength;
                // Calculate strength based on stage
                if (stage == "LOCAL OSCILLATOR") strength=1.0;
                else if (stage == "AM DETECTOR" || stage == "AUDIO AMPLIFIER" || stage == "SPEAKER") 
                    strength=0.55 + 0.40 * Math.Sin(x * Math.PI * 2 * 2.0);
                else 
                    strength=0.55 + 0.40 * Math.Sin(x * Math.PI * 2 * 2.0);
                // The detector, audio and speaker stages draw 3 cycles, so the audio wave is
                // visible. Every other stage draws 24 dense carrier cycles.
                double cycles=(stage=="AM DETECTOR"||stage=="AUDIO AMPLIFIER"||stage=="SPEAKER"?3:24);
                // The trace is centred at y=34. With the envelope peak of 0.95, the swing is
                // ±25.65, so y stays between 8.35 and 59.65. LOCAL OSCILLATOR reaches 7 to 61,
                // still inside the 70 px canvas.
                double y = 34 - 27 * strength * Math.Sin(2 * Math.PI * cycles * x);
                points.Add(new Point(i,y));}
            scope.Points=points;
            // The Viewbox stretches uniformly by default, so the 300×70 canvas is scaled by
            // min(355/300, 75/70) ≈ 1.071.
            stack.Children.Add(new Border{
                Background=new SolidColorBrush(Color.FromRgb(231,239,235)),Padding=new Thickness(6),CornerRadius=new CornerRadius(5),
                Child=new Viewbox{Width=355,Height=75,Child=new Canvas{Width=300,Height=70,Children={scope}}}});
            Line("Signal type",f.Type);Line("Frequency",f.Frequency);Line("Illustrative signal level",f.Level);
            Line("Modulation",f.Modulation);Line("Waveform",f.Waveform);Line("What this stage does",f.Purpose);
            Line("Oscilloscope / measurement",f.Scope);Line("Learning point",f.Learning);
            stack.Children.Add(new TextBlock{Text="EDUCATIONAL EXAMPLES — NOT LIVE ELECTRICAL MEASUREMENTS",
                FontSize=9,Foreground=Brushes.DimGray,Margin=new Thickness(0,12,0,0),TextWrapping=TextWrapping.Wrap});
            var tooltipContent = new ScrollViewer {
                Content = stack,
                MaxHeight = 475,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto
            };
            // Placement, StaysOpen and the colours only matter if this object is shown as a real
            // tooltip. The popup builders copy their own border styling.
            var tooltip=new System.Windows.Controls.ToolTip
            {
                Content = tooltipContent,
                Placement=PlacementMode.Mouse,
                Background=new SolidColorBrush(Color.FromRgb(249,240,218)),
                BorderBrush=Brushes.SaddleBrown,BorderThickness=new Thickness(2),StaysOpen=true
            };
            return tooltip;
        }
        /// <summary>
        /// Hosts the output-stage tooltip content in a right-side Popup that uses the same timer
        /// rules as the other popups.
        /// </summary>
        void AttachScrollableSignalPopup(FrameworkElement target, string stage)
        {
            var timer=new DispatcherTimer{Interval=TimeSpan.FromMilliseconds(350)};
            var tooltip=BuildSignalTooltip(stage);
            var content=tooltip.Content;
            // The tooltip must drop the content before the Border can become its new parent.
            tooltip.Content=null;
            var popup=new Popup{PlacementTarget=target,Placement=PlacementMode.Right,
                HorizontalOffset=8,StaysOpen=true,AllowsTransparency=true,
                Child=new Border{
                    Background=new SolidColorBrush(Color.FromRgb(249,240,218)),
                    BorderBrush=Brushes.SaddleBrown,BorderThickness=new Thickness(2),Padding=new Thickness(5),
                    Child = content as UIElement
                }};
            timer.Tick+=(_,_)=>{timer.Stop();popup.IsOpen=false;};

            scopeHelpPopups.Add(popup);
            target.MouseEnter += (_, _) => { timer.Stop(); if (scopeHelpEnabled) popup.IsOpen = true; };
            target.MouseLeave += (_, _) => timer.Start();
            popup.Child.MouseEnter += (_, _) => { timer.Stop(); popup.IsOpen = true; };
            popup.Child.MouseLeave += (_, _) => timer.Start();
            target.Unloaded += (_, _) => { timer.Stop(); popup.IsOpen = false; };
        }
        /// <summary>
        /// Reports the current zoom as the current width divided by the recorded original width. It
        /// returns 1 when no board is selected or no size is recorded.
        /// </summary>
        double SelectedBoardScale()=>selectedBoard!=null&&originalBoardSizes.TryGetValue(selectedBoard,out var s)
            ?selectedBoard.Width/s.Width:1;
        void SetSelectedZoom(double scale)
        {
            var b=selectedBoard; if(b==null||!originalBoardSizes.TryGetValue(b,out var baseSize))return;
            // Out-of-range requests are clamped, so a request of 2 becomes 1.5 and 0.1 becomes
            // 0.3.
            scale=Math.Max(.3,Math.Min(1.5,scale));
            // The centre is captured before resizing so the board grows or shrinks around it.
            // Max(0, …) keeps the top-left corner on the canvas, which shifts the centre when a
            // board near the edge grows.
            double centerX=Canvas.GetLeft(b)+b.Width/2, centerY=Canvas.GetTop(b)+b.Height/2;
            b.Width=baseSize.Width*scale;b.Height=baseSize.Height*scale;
            Canvas.SetLeft(b,Math.Max(0,centerX-b.Width/2));Canvas.SetTop(b,Math.Max(0,centerY-b.Height/2));
            // The readout shows whole percent, for example 0.85 becomes "85%". The RF connection
            // is refreshed after the board's size and position change.
            ZoomReadout.Text=$"{scale*100:0}%"; UpdateRfConnection();
        }
        /// <summary>
        /// Each step moves the current ratio by 0.10, for example 1.0 to 0.9. Steps beyond the
        /// limits are clamped back to 0.3 or 1.5.
        /// </summary>
        void ZoomOut_Click(object sender, RoutedEventArgs e) => SetSelectedZoom(SelectedBoardScale()-.10);
        void ZoomIn_Click(object sender, RoutedEventArgs e) => SetSelectedZoom(SelectedBoardScale()+.10);
        void ZoomReset_Click(object sender, RoutedEventArgs e) => SetSelectedZoom(1);
        /// <summary>
        /// Fits the board into the viewport minus a 50 px margin, with the available area never
        /// below 160×120 px, and never zooms above 100%. For example, an 850×600 viewport and a
        /// 1000×800 board give min(800/1000, 550/800) = 0.6875, shown as 69%.
        /// </summary>
        void ZoomFit_Click(object sender, RoutedEventArgs e)
        {
            if(selectedBoard==null)return;var s=originalBoardSizes[selectedBoard];
            double scale=Math.Min(1,Math.Min(Math.Max(160,WorkbenchScroll.ViewportWidth-50)/s.Width,
                                             Math.Max(120,WorkbenchScroll.ViewportHeight-50)/s.Height));
            SetSelectedZoom(scale);
        }
    }
}
