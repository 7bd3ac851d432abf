/*
 * Runs a bench where receiver stage boards are taken from a randomly ordered toolbox and wired
 * together. When every stage link and all of its endpoints are set, the station recording is
 * enabled and starts after a delay. The constructor builds the module catalog, puts shared overlay
 * shapes on the Workbench and starts a timer that repositions every link on each tick. It also
 * fills the toolbox with buttons that place a board either by click or by drag. CheckStation
 * compares ReceiverComplete with stationQualified, so the congratulation and the reset each happen
 * only when completeness changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RenneRen;

public partial class MainWindow:Window{
    /// <summary>
    /// Catalog in signal order, filled once in the constructor; the toolbox shows a shuffled copy,
    /// so this order is kept.
    /// </summary>
    readonly List<Module> modules;
    Module? selected;
    Border? dragged;
    Point dragOffset;
    int placedCount;
    Point boardDownPoint;
    bool boardMoved;
    Point toolboxDragStart;
    Button? pendingToolboxButton;
    Border? linkedAntenna;
    Border? linkedTuner;
    /// <summary>
    /// All overlay shapes are non-hit-testable so clicks pass through them to the boards beneath;
    /// each is added to the Workbench once, in the constructor.
    /// </summary>
    readonly Line rfTrace = new(){Stroke=Brushes.DarkSeaGreen,StrokeThickness=1,IsHitTestVisible=false};
    readonly Polyline[] rfWaves = new Polyline[4];
    readonly TextBlock rfLabel = new(){Text="RF SIGNAL  →",Foreground=Brushes.White,Background=new SolidColorBrush(Color.FromArgb(230,14,69,42)),FontWeight=FontWeights.Bold,FontSize=12,Padding=new Thickness(6,3,6,3),IsHitTestVisible=false};
    /// <summary>
    /// Each 35 ms tick adds 0.018 to rfPhase modulo 1, so one full wave cycle takes about 56 ticks,
    /// roughly 1.94 seconds.
    /// </summary>
    readonly System.Windows.Threading.DispatcherTimer rfAnimation=new(){Interval=TimeSpan.FromMilliseconds(35)};
    double rfPhase;
    bool linkIsConnected;
    Border? cableStart;
    readonly Polyline cablePreview=new(){Stroke=Brushes.Gold,StrokeThickness=2,StrokeDashArray=new DoubleCollection{5,5},IsHitTestVisible=false,Visibility=Visibility.Collapsed};
    readonly Polyline flexibleCable=new(){Stroke=Brushes.DarkSeaGreen,StrokeThickness=5.0,IsHitTestVisible=false,Visibility=Visibility.Collapsed};
    readonly ContextMenu cableMenu=new();
    bool cableIsExplicit;
    Border? amplifierSource,amplifierTarget;
    bool amplifierConnected;
    readonly Polyline amplifierCable=new(){Stroke=Brushes.DarkSeaGreen,StrokeThickness=5.0,IsHitTestVisible=false,Visibility=Visibility.Collapsed};
    /// <summary>
    /// Holds a single element, so the colour loop in the constructor only ever runs with i=0.
    /// </summary>
    readonly Polyline[] amplifierWaves = new Polyline[1];
    Border? mixerRfSource,mixerRfTarget,mixerLoSource,mixerLoTarget;
    bool mixerRfConnected,mixerLoConnected;
    readonly Polyline mixerRfWave=new(){Stroke=Brushes.LightGreen,StrokeThickness=2.3,IsHitTestVisible=false,Visibility=Visibility.Collapsed};
    readonly Polyline mixerLoWave=new(){Stroke=Brushes.Gold,StrokeThickness=2.3,IsHitTestVisible=false,Visibility=Visibility.Collapsed};
    Border? ifSource,ifTarget;bool ifConnected;readonly Polyline ifWave=new(){Stroke=Brushes.Orange,StrokeThickness=2.5,IsHitTestVisible=false,Visibility=Visibility.Collapsed};
    Border? detectorSource,detectorTarget;bool detectorConnected;readonly Polyline detectorWave=new(){Stroke=Brushes.Gold,StrokeThickness=2.6,IsHitTestVisible=false,Visibility=Visibility.Collapsed};
    Border? audioSource,audioTarget;bool audioConnected;readonly Polyline audioWave=new(){Stroke=Brushes.Cyan,StrokeThickness=2.7,IsHitTestVisible=false,Visibility=Visibility.Collapsed};
    Border? speakerSource,speakerTarget;bool speakerConnected;readonly Polyline speakerWave=new(){Stroke=Brushes.Gold,StrokeThickness=2.7,IsHitTestVisible=false,Visibility=Visibility.Collapsed};
    readonly MediaPlayer stationPlayer = new();
    bool stationPlaying;
    bool stationQualified;
    /// <summary>
    /// Used as a one-shot: its Tick handler stops it before acting, and CheckStation restarts it
    /// from zero.
    /// </summary>
    readonly System.Windows.Threading.DispatcherTimer stationDelay = new(){Interval=TimeSpan.FromSeconds(6)};
    double? antennaFrequencyMHz;
    TextBlock? antennaVfoReadout;
    System.Windows.Media.RotateTransform? antennaVfoPointer;
    double antennaKnobLastAngle;double antennaKnobUnwrappedMHz;
    bool antennaKnobDragging;
    readonly Dictionary<Border,int> boardAngles=new();
    Border? selectedBoard;readonly Dictionary<Border,Brush>originalBoardBorders=new();
    double rfTunerC1Pf=180;Border?rfTunerC1Selector;TextBlock?rfTunerC1Readout;
    readonly Dictionary<Border,Size> originalBoardSizes = new();
    Polyline? selectedConnection;
    Brush? selectedConnectionBrush;
    double selectedConnectionThickness;
    double loC1Pf=116;TextBlock? loC1Readout;Border? loC1Highlight;
    bool scopeHelpEnabled=true;
    readonly List<System.Windows.Controls.Primitives.Popup> scopeHelpPopups = new();
    Window? probeScopeWindow;Action<string>? probeScopeUpdate;Action? probeScopeRefresh;

    /// <summary>
    /// The finally block restores the TRAINING MODE label even if the modal help dialog throws.
    /// </summary>
    void Help_Click(object sender,RoutedEventArgs e){BenchModeLabel.Text="HELP MODE";try{new RadioLabHelpWindow{Owner=this}.ShowDialog();}finally{BenchModeLabel.Text="TRAINING MODE";}}
    /// <summary>
    /// The default result is No, so only an explicit Yes stops speech and closes the window.
    /// </summary>
    void PowerOff_Click(object sender,RoutedEventArgs e){if(MessageBox.Show(this,"Exit MELDANIX RadioLab?","MELDANIX RadioLab — POWER OFF",MessageBoxButton.YesNo,MessageBoxImage.Question,MessageBoxResult.No)!=MessageBoxResult.Yes)return;SpeechController.StopAll();Close();}
    /// <summary>
    /// Show rather than ShowDialog keeps the bench usable while the library is open; speech is
    /// stopped first.
    /// </summary>
    void Library_Click(object sender,RoutedEventArgs e){SpeechController.StopAll();new ElectronicsLibraryWindow{Owner=this}.Show();}
    void About_Click(object sender,RoutedEventArgs e)=>new RadioLabAboutWindow{Owner=this}.ShowDialog();

    /// <summary>
    /// True only when all eight connection flags are set and all sixteen endpoint references are
    /// non-null; any single missing stage or endpoint makes it false.
    /// </summary>
    bool ReceiverComplete()=>linkIsConnected && amplifierConnected && mixerRfConnected && mixerLoConnected && ifConnected && detectorConnected && audioConnected && speakerConnected && linkedAntenna!=null&&linkedTuner!=null&&amplifierSource!=null&&amplifierTarget!=null&&mixerRfSource!=null&&mixerRfTarget!=null&&mixerLoSource!=null&&mixerLoTarget!=null&&ifSource!=null&&ifTarget!=null&&detectorSource!=null&&detectorTarget!=null&&audioSource!=null&&audioTarget!=null&&speakerSource!=null&&speakerTarget!=null;

    void CheckStation()
    {
        bool complete=ReceiverComplete();
        // Returns early when completeness has not changed, so the congratulation speech and the
        // stop/reset run only on a transition, not on every call.
        if(complete==stationQualified)return;
        stationQualified=complete;
        if(complete){
            StationStatus.Text="RECEIVER COMPLETE — MELDANIX RADIO 761 AM";
            StationPlay.IsEnabled=true;StationStop.IsEnabled=true;
            InstructorText.Text="Congratulations! You have built a complete AM superheterodyne receiver. MELDANIX Radio 761 AM is ready to receive.";
            SpeechController.StopAll();
            Speak("Congratulations! You have successfully built your first A M superheterodyne radio receiver!");
            // Stop followed by Start restarts the six-second countdown, so playback begins six
            // seconds after the last time the receiver became complete.
            stationDelay.Stop();stationDelay.Start();
        } else {
            // Cancels any pending delayed start before stopping playback, so a countdown started
            // earlier cannot begin playing after a stage is disconnected.
            stationDelay.Stop();StopStation();StationPlay.IsEnabled=false;StationStop.IsEnabled=false;StationStatus.Text="CONNECT ALL RECEIVER STAGES";
        }
    }
    void StartStation()
    {
        // Re-checks completeness so a stale button click or timer tick cannot play an incomplete
        // receiver; the pending delay is cancelled because playback is starting now.
        if(!ReceiverComplete())return;stationDelay.Stop();
        // Rewinds to the start and divides the slider value by 100, so a slider value of 50 gives
        // a volume of 0.5.
        stationPlayer.Position=TimeSpan.Zero;stationPlayer.Volume=StationVolume.Value/100.0;stationPlayer.Play();stationPlaying=true;StationStatus.Text="ON AIR — MELDANIX RADIO 761 AM";
    }
    /// <summary>
    /// The status text changes only while qualified; CheckStation clears stationQualified before
    /// calling this, so its CONNECT ALL RECEIVER STAGES message is not overwritten.
    /// </summary>
    void StopStation(){stationPlayer.Stop();stationPlaying=false;if(stationQualified)StationStatus.Text="RECEIVER COMPLETE — PRESS PLAY";}
    void StationPlay_Click(object sender,RoutedEventArgs e)=>StartStation();
    void StationStop_Click(object sender,RoutedEventArgs e)=>StopStation();
    /// <summary>
    /// Uses the same divide-by-100 mapping as StartStation, so the volume tracks the slider while
    /// audio plays.
    /// </summary>
    void StationVolume_Changed(object sender,RoutedPropertyChangedEventArgs<double> e){if(stationPlayer!=null)stationPlayer.Volume=e.NewValue/100.0;}

    public MainWindow()
    {
        // Antenna and local oscillator are listed with no inputs, and the speaker with no outputs;
        // every other stage has both.
        modules=new(){
            new("ANTENNA","The antenna collects electromagnetic waves from radio stations. Its output is a weak radio-frequency signal.",[],["RF OUT"],"#7FB9B2"),
            new("RF TUNER","The RF tuner selects the part of the broadcast band you want to receive and reduces unwanted signals.",["RF IN"],["RF OUT"],"#9DC9A5"),
            new("RF AMPLIFIER","The RF amplifier increases the strength of a weak incoming radio-frequency signal before mixing.",["RF IN"],["RF OUT"],"#9FC3DE"),
            new("MIXER","The mixer combines the received RF signal with the local oscillator. A one thousand kilohertz station and a fourteen fifty-five kilohertz oscillator produce a four hundred fifty-five kilohertz difference frequency.",["RF IN","LO IN"],["IF OUT"],"#E5C37A"),
            new("LOCAL OSCILLATOR","The local oscillator supplies a controllable signal to the mixer. For high-side injection, set it four hundred fifty-five kilohertz above the station frequency.",[],["LO OUT"],"#C4A7E4"),
            new("455 kHz IF","The intermediate-frequency stage selects and amplifies signals near four hundred fifty-five kilohertz, helping separate one station from another.",["IF IN"],["IF OUT"],"#E7B68C"),
            new("AM DETECTOR","The AM detector extracts the original audio information from the amplitude variations of the intermediate-frequency signal.",["IF IN"],["AUDIO OUT"],"#A7D2BA"),
            new("AUDIO AMPLIFIER","The audio amplifier boosts the recovered audio signal to a level capable of driving a speaker.",["AUDIO IN"],["AUDIO OUT"],"#D3B7A0"),
            new("SPEAKER","The speaker converts electrical audio into sound waves you can hear.",["AUDIO IN"],[],"#C4D9E3")
        };
        // Creates the named XAML elements (Workbench, StationPlay, ToolboxPanel and others) that
        // the rest of the constructor uses, so it must run before them.
        InitializeComponent();
        // Only loads the recording from Assets/Audio under the application base directory;
        // playback begins in StartStation.
        stationPlayer.Open(new Uri(System.IO.Path.Combine(AppContext.BaseDirectory,"Assets","Audio","meldanix_radio_761_am.wav"),UriKind.Absolute));
        // Loops the recording only while it is marked as playing and the receiver is still
        // complete; otherwise playback ends with the file.
        stationPlayer.MediaEnded += (_,_)=>{if(stationPlaying && ReceiverComplete()){stationPlayer.Position=TimeSpan.Zero;stationPlayer.Play();}};
        stationDelay.Tick += (_,_)=>{stationDelay.Stop();if(ReceiverComplete())StartStation();};
        StationPlay.IsEnabled=false;StationStop.IsEnabled=false;
        rfTrace.Visibility=Visibility.Collapsed;
        rfLabel.Visibility=Visibility.Collapsed;
        // Children added later are drawn above earlier ones, so this order layers the cables, the
        // waves and the label.
        Workbench.Children.Add(rfTrace);
        Workbench.Children.Add(flexibleCable);
        Workbench.Children.Add(cablePreview);
        Workbench.Children.Add(amplifierCable);
        Workbench.Children.Add(mixerRfWave);Workbench.Children.Add(mixerLoWave);Workbench.Children.Add(ifWave);Workbench.Children.Add(detectorWave);Workbench.Children.Add(audioWave);Workbench.Children.Add(speakerWave);
        // With the single array element, i=0 gives the colour RGB(95,255,135).
        for(int i=0;i<amplifierWaves.Length;i++){amplifierWaves[i]=new Polyline{Stroke=new SolidColorBrush(Color.FromRgb((byte)(95+i*38),255,(byte)(135+i*30))),StrokeThickness=1.8,IsHitTestVisible=false,Visibility=Visibility.Collapsed};Workbench.Children.Add(amplifierWaves[i]);}
        Workbench.Children.Add(rfLabel);
        for(int i=0;i<rfWaves.Length;i++)
        { rfWaves[i]=new(){Stroke=new SolidColorBrush((new[]{Color.FromRgb(95,225,180),Color.FromRgb(100,200,255),Color.FromRgb(255,200,100),Color.FromRgb(215,145,235)})[i]),StrokeThickness=1.8,IsHitTestVisible=false,Visibility=Visibility.Collapsed};Workbench.Children.Add(rfWaves[i]);}
        var disconnect=new MenuItem{Header="Disconnect RF cable"};
        disconnect.Click+=(_,_)=>DisconnectCable();
        cableMenu.Items.Add(disconnect);
        // The cable is not hit-testable, so this menu never opens from a click on the cable
        // itself; the Workbench right-button handler below opens it instead.
        flexibleCable.ContextMenu=cableMenu;
        flexibleCable.IsHitTestVisible=false;
        Workbench.MouseRightButtonDown+=(_,e)=>
        {
            // Right-clicks are ignored unless an explicitly drawn cable joins both the antenna and
            // the tuner.
            if(!linkIsConnected||!cableIsExplicit||linkedAntenna==null||linkedTuner==null)return;
            Point p=e.GetPosition(Workbench);
            var points=flexibleCable.Points;
            for(int i=1;i<points.Count;i++)
            {
                Point a=points[i-1],b=points[i];
                double dx=b.X-a.X,dy=b.Y-a.Y;
                // Projects the click onto segment a–b, clamping t to 0–1, and uses a .001 floor to
                // avoid dividing by zero on a zero-length segment. Example: a=(0,0), b=(10,0),
                // p=(5,3) gives t=0.5 and q=(5,0).
                double t=Math.Max(0,Math.Min(1,((p.X-a.X)*dx+(p.Y-a.Y)*dy)/Math.Max(.001,dx*dx+dy*dy)));
                double qx=a.X+t*dx,qy=a.Y+t*dy;
                // 225 is 15 pixels squared, so the example's squared distance of 9 falls inside
                // the range and opens the menu.
                if((p.X-qx)*(p.X-qx)+(p.Y-qy)*(p.Y-qy)<225)
                {
                    cableMenu.IsOpen=true;
                    e.Handled=true;
                    return;
                }
            }
        };
        Workbench.PreviewMouseLeftButtonDown+=SelectWireOnWorkbench;
        // Repositions every link on each tick, so cables follow boards that have moved and their
        // waves animate with rfPhase.
        rfAnimation.Tick+=(_,_)=>{rfPhase=(rfPhase+.018)%1;PositionRfLink();PositionAmplifierLink();PositionMixerLinks();PositionIfLink();PositionDetectorLink();PositionAudioLink();PositionSpeakerLink();};
        rfAnimation.Start();
        var shuffled=new List<Module>(modules);
        // Fisher–Yates shuffle, so the toolbox order differs on each launch while modules keeps
        // its order.
        for(int i=shuffled.Count-1;i>0;i--){int j=Random.Shared.Next(i+1);(shuffled[i],shuffled[j])=(shuffled[j],shuffled[i]);}
        foreach(var m in shuffled){
            var b=new Button{Height=53,Margin=new Thickness(3,3,3,5),HorizontalContentAlignment=HorizontalAlignment.Left,Tag=m,Content=new StackPanel{Children={
                new TextBlock{Text="▣  "+m.Name,FontSize=13,FontWeight=FontWeights.Bold},
                new TextBlock{Text="CLICK TO PLACE ON BENCH",FontSize=10,Foreground=new SolidColorBrush(Color.FromRgb(106,75,45))}}}};
            b.MouseEnter+=(_,_)=>{InstructorText.Text=m.Function;if(AutoSpeak.IsChecked==true){SpeechController.StopAll();Speak(m.Function);}};
            b.MouseLeave+=(_,_)=>SpeechController.StopAll();
            // Records which button was pressed and where; the move handler uses this to tell a
            // drag from a click.
            b.PreviewMouseLeftButtonDown+=(_,e)=>{pendingToolboxButton=b;toolboxDragStart=e.GetPosition(b);Select(m);};
            b.PreviewMouseMove+=(_,e)=>{
                if(pendingToolboxButton!=b||e.LeftButton!=MouseButtonState.Pressed)return;
                Point p=e.GetPosition(b);
                // Movement under the system minimum drag distance on both axes is ignored, so a
                // small jitter still ends as a Click.
                if(Math.Abs(p.X-toolboxDragStart.X)<SystemParameters.MinimumHorizontalDragDistance && Math.Abs(p.Y-toolboxDragStart.Y)<SystemParameters.MinimumVerticalDragDistance)return;
                // Cleared before DoDragDrop, which blocks until the drop finishes, so later move
                // events from the same press cannot start a second drag.
                pendingToolboxButton=null;
                // Offers the Module object under the "RenneRen.Module" format as a copy.
                DragDrop.DoDragDrop(b,new DataObject("RenneRen.Module",m),DragDropEffects.Copy);
            };
            b.PreviewMouseLeftButtonUp+=(_,_)=>pendingToolboxButton=null;
            // A click places a board only if none for this module is already on the bench, keeping
            // one board per module.
            b.Click+=(_,_)=>{if(!HasBoardOnBench(m))AddBoard(m);};
            ToolboxPanel.Children.Add(b);
        }
    }
    /// <summary>
    /// Matches boards by module Name rather than by reference; children that are not Borders tagged
    /// with a Module, such as cables and labels, are skipped.
    /// </summary>
    bool HasBoardOnBench(Module module)
    {
        foreach(UIElement child in Workbench.Children)
            if(child is Border b && b.Tag is Module placed && placed.Name==module.Name)return true;
        return false;
    }
}
