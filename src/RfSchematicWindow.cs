/*
 * Builds a window that draws a conceptual parallel LC tuner schematic, with a heading, a
 * disclaimer, explanatory text and a button that closes the window. A static helper supplies the
 * trace colour and adds lines and text labels to a canvas. The window constructor calls these
 * helpers with absolute coordinates on a fixed 780×305 canvas. A Viewbox then scales that canvas
 * uniformly as the window resizes. Shapes are appended in call order, so later children paint over
 * earlier ones where they overlap.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RenneRen;

/// <summary>
/// Drawing helpers for the RF tuner schematic.
/// </summary>
static class RfVisual
{
    public static readonly Brush Wheat = Brushes.Wheat;
    /// <summary>
    /// One shared brush colours every wire, plate, coil turn and ground bar in the schematic.
    /// </summary>
    public static readonly Brush Trace = new SolidColorBrush(Color.FromRgb(0x69,0xE1,0xA8));

    /// <summary>
    /// Returns a window that has a title, a size, minimum sizes of 650×470 and the dark background.
    /// It adds no content.
    /// </summary>
    public static Window Setup(string title, int width, int height)
    {
        var w = new Window
        {
            Title                 = title,
            Width                 = width,
            Height                = height,
            MinWidth              = 650,
            MinHeight             = 470,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            Background            = new SolidColorBrush(Color.FromRgb(0x0D, 0x23, 0x27)),
        };
        return w;
    }

    public static void Line(Canvas c, double x1, double y1, double x2, double y2,
        Brush brush, double thickness = 3)
    {
        // The default thickness of 3 matches the stroke of the coil arcs, so all parts of the
        // drawing share one line weight.
        c.Children.Add(new Line { X1=x1, Y1=y1, X2=x2, Y2=y2,
                                  Stroke=brush, StrokeThickness=thickness });
    }

    /// <summary>
    /// With no brush given, text falls back to Wheat.
    /// </summary>
    public static void Label(Canvas c, string text, double x, double y,
        int size = 15, Brush? brush = null)
    {
        var tb = new TextBlock
        {
            Text=text, FontSize=size, Foreground=brush ?? Wheat, FontWeight=FontWeights.SemiBold
        };
        // The coordinates place the text block's top-left corner, not its baseline.
        Canvas.SetLeft(tb, x); Canvas.SetTop(tb, y);
        c.Children.Add(tb);
    }
}

public sealed class RfSchematicWindow : Window
{
    public RfSchematicWindow()
    {
        Title="MELDANIX RadioLab • RF Tuner — Conceptual Schematic";
        Width=920; Height=620;
        MinWidth=750; MinHeight=540;
        WindowStartupLocation=WindowStartupLocation.CenterOwner;
        Background=new SolidColorBrush(Color.FromRgb(0x0D,0x23,0x27));
        // The theme runs after the size, title and background are set here, so any of those it
        // assigns replaces the values above.
        AntiqueTheme.Apply(this);

        var root=new StackPanel{Margin=new Thickness(22)};
        Content=root;

        root.Children.Add(new TextBlock{
            Text="RF TUNER • PARALLEL LC RESONATOR",
            Foreground=Brushes.Wheat,FontSize=23,FontWeight=FontWeights.Bold});
        root.Children.Add(new TextBlock{
            Text="Conceptual tuned network — not a complete construction-ready circuit",
            Foreground=Brushes.LightGray,Margin=new Thickness(0,6,0,15)});

        var canvas=new Canvas{Width=780,Height=305,
            Background=new SolidColorBrush(Color.FromRgb(0x15,0x37,0x34)),
            HorizontalAlignment=HorizontalAlignment.Left};
        // The Viewbox is fixed at 310 high and scales the canvas without distortion. All drawing
        // coordinates stay in the canvas's own 780×305 space.
        root.Children.Add(new Viewbox{Child=canvas,Stretch=Stretch.Uniform,Height=310,
            HorizontalAlignment=HorizontalAlignment.Stretch});

        var trace=RfVisual.Trace;

        // ── Input section ──
        RfVisual.Line(canvas,40,104,140,104,trace);      // Input wire IN to capacitor
        // Coupling capacitor (series)
        RfVisual.Line(canvas,140,77,140,131,trace);      // Cap plate 1
        RfVisual.Line(canvas,155,77,155,131,trace);      // Cap plate 2
        RfVisual.Line(canvas,155,104,285,104,trace);     // Cap output
        // The coil and capacitor branches drop from x=320 and x=495, which both lie on this wire.
        RfVisual.Line(canvas,285,104,690,104,trace);     // Main horizontal wire
        RfVisual.Line(canvas,690,104,745,104,trace);     // Output section
        RfVisual.Label(canvas,"RF IN",40,66,15);
        RfVisual.Label(canvas,"C coupling",112,143,13);
        RfVisual.Label(canvas,"RF OUT (to amplifier)",557,66,14);

        // Coil (parallel branch)
        RfVisual.Line(canvas,320,104,320,143,trace);
        // Coil turns (arcs)
        for(int i=0;i<4;i++)
        {
            // Each turn is a cubic Bézier that starts at y=143+22i, bulges left to x=288 and ends
            // 22 lower. For example, i=3 runs from 209 to 231, so the four turns together cover
            // 143 to 231.
            var arc=new System.Windows.Shapes.Path
            {
                Stroke=trace,StrokeThickness=3,
                Data=Geometry.Parse(
                    "M 320 "+(143+i*22)+" "+
                    "C 288 "+(143+i*22)+", 288 "+(165+i*22)+", 320 "+(165+i*22)
                ),
            };
            canvas.Children.Add(arc);
        }
        // This line starts at 231, where the fourth arc ends, so the coil stays continuous.
        RfVisual.Line(canvas,320,231,320,262,trace);    // Coil bottom

        // Capacitor (parallel branch)
        RfVisual.Line(canvas,495,104,495,166,trace);    // Cap top wire
        // The two plates are 18 apart, with the branch wires meeting their centres at x=495.
        RfVisual.Line(canvas,468,166,522,166,trace);     // Cap plate 1
        RfVisual.Line(canvas,468,184,522,184,trace);     // Cap plate 2
        RfVisual.Line(canvas,495,184,495,262,trace);     // Cap bottom wire
        // This joins the bottoms of the coil and the capacitor at y=262, so the two branches sit
        // in parallel.
        RfVisual.Line(canvas,320,262,495,262,trace);     // Join bottom
        RfVisual.Line(canvas,495,262,570,262,trace);     // Return wire to right
        // Ground
        RfVisual.Line(canvas,570,262,570,276,trace);
        // The ground bars narrow from 48 to 32 to 14 wide, each centred on x=570, and step down 8
        // each time.
        RfVisual.Line(canvas,546,276,594,276,trace);
        RfVisual.Line(canvas,554,284,586,284,trace);
        RfVisual.Line(canvas,563,292,577,292,trace);
        RfVisual.Label(canvas,"L • Coil",250,186,15);
        RfVisual.Label(canvas,"C • Variable capacitor",514,177,13);

        RfVisual.Label(canvas,"Tuned frequency: f₀ = 1 / (2π√LC)",35,16,18);

        // Explanation
        root.Children.Add(new TextBlock{
            Text="The inductor and variable capacitor form a parallel resonant circuit. "+
                 "Changing C changes the frequency where the circuit resonates. "+
                 "The coupling capacitor isolates the source from DC. "+
                 "The output shown is conceptual; real RF tuning circuits require proper "+
                 "coupling and loading.",
            Foreground=Brushes.WhiteSmoke,FontSize=15,TextWrapping=TextWrapping.Wrap,
            Margin=new Thickness(0,18,0,10)});

        var close=new Button{Content="RETURN TO LESSON",Padding=new Thickness(16,8,16,8),
                              HorizontalAlignment=HorizontalAlignment.Right};
        // Closing the window is the only action the button performs.
        close.Click+=(_,_)=>Close();
        root.Children.Add(close);
    }
}
