using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RenneRen;

/// <summary>
/// Cable geometry and the links between stages. Every link follows one curve from an OUT jack
/// (t = 0) to an IN jack (t = 1).
/// </summary>
public partial class MainWindow
{
    /// <summary>
    /// A point given in the board's own unrotated frame, turned by the board's angle about its
    /// centre, in Workbench coordinates. A board that has left the bench keeps its last position.
    /// </summary>
    Point BoardPoint(Border board, double x, double y)
    {
        double left = Canvas.GetLeft(board), top = Canvas.GetTop(board);
        if (double.IsNaN(left)) left = 0;
        if (double.IsNaN(top)) top = 0;
        double angle = (boardAngles.TryGetValue(board, out var degrees) ? degrees : 0) * Math.PI / 180;
        double cx = board.Width / 2, cy = board.Height / 2, dx = x - cx, dy = y - cy;
        return new Point(left + cx + dx * Math.Cos(angle) - dy * Math.Sin(angle), top + cy + dx * Math.Sin(angle) + dy * Math.Cos(angle));
    }
    Point OutputPoint(Border board) => BoardPoint(board, board.Width, board.Height / 2);
    Point InputPoint(Border board) => BoardPoint(board, 0, board.Height / 2);
    /// <summary>
    /// The 54 px jacks sit at the top (RF) and bottom (LO) of the 580 × 345 content, which fills
    /// the board inside its 2.25 border.
    /// </summary>
    Point MixerJackPoint(Border mixer, bool lo) =>
        BoardPoint(mixer, 0, 2.25 + (lo ? 345 - 27 : 27) * (mixer.Height - 4.5) / 345);

    /// <summary>
    /// Cubic Bézier control points: the cable leaves the OUT jack to the right, enters the IN jack
    /// from the left, and sags by 8% of its length plus any extra sag.
    /// </summary>
    static (Point, Point) CurveControls(Point start, Point end, double extraSag)
    {
        double length = (end - start).Length, reach = Math.Max(Math.Abs(end.X - start.X) / 2, Math.Min(60, length / 2)), sag = length * .08 + extraSag;
        return (new Point(start.X + reach, start.Y + sag), new Point(end.X - reach, end.Y + sag));
    }
    static Point CurvePoint(Point start, Point end, double t, double extraSag = 0)
    {
        var (c1, c2) = CurveControls(start, end, extraSag);
        double u = 1 - t, a = u * u * u, b = 3 * u * u * t, c = 3 * u * t * t, d = t * t * t;
        return new Point(a * start.X + b * c1.X + c * c2.X + d * end.X, a * start.Y + b * c1.Y + c * c2.Y + d * end.Y);
    }
    static Vector CurveTangent(Point start, Point end, double t)
    {
        var (c1, c2) = CurveControls(start, end, 0);
        double u = 1 - t;
        return 3 * u * u * (c1 - start) + 6 * u * t * (c2 - c1) + 3 * t * t * (end - c2);
    }
    /// <summary>
    /// 48 segments along the curve; extraSag deepens the sag in pixels, and straight gives a plain
    /// two-point line.
    /// </summary>
    static PointCollection MakeCablePoints(Point start, Point end, double extraSag = 0, bool straight = false)
    {
        if (straight) return new PointCollection { start, end };
        var points = new PointCollection();
        for (int i = 0; i <= 48; i++) points.Add(CurvePoint(start, end, i / 48.0, extraSag));
        return points;
    }

    /// <summary>
    /// The antenna → RF tuner link. ReceiverComplete needs it, so the station is checked here.
    /// </summary>
    void SetCableState(bool connected)
    {
        linkIsConnected = connected;
        var shown = connected ? Visibility.Visible : Visibility.Collapsed;
        flexibleCable.Visibility = connected && cableIsExplicit ? Visibility.Visible : Visibility.Collapsed;
        rfTrace.Visibility = connected && !cableIsExplicit ? Visibility.Visible : Visibility.Collapsed;
        rfLabel.Visibility = shown;
        foreach (var wave in rfWaves) wave.Visibility = shown;
        InstructorText.Text = connected
            ? "CONNECTED. The Antenna output feeds the RF Tuner input. The tuner selects one station from the many signals the antenna collects."
            : "DISCONNECTED. The Antenna and the RF Tuner are no longer linked.";
        CheckStation();
    }
    void DisconnectCable()
    {
        linkedAntenna = null; linkedTuner = null; cableIsExplicit = false;
        SetCableState(false);
    }
    void UpdateRfConnection()
    {
        if ((linkedAntenna != null && !Workbench.Children.Contains(linkedAntenna)) || (linkedTuner != null && !Workbench.Children.Contains(linkedTuner))) DisconnectCable();
        PositionRfLink();
    }

    void PositionIfLink() => PositionMixerWave(ifConnected, ifSource, ifTarget, ifWave, 4.5, 7);
    void PositionDetectorLink() => PositionMixerWave(detectorConnected, detectorSource, detectorTarget, detectorWave, 5, 3);
    void PositionAudioLink() => PositionMixerWave(audioConnected, audioSource, audioTarget, audioWave, 6, 2.5);
    void PositionSpeakerLink() => PositionMixerWave(speakerConnected, speakerSource, speakerTarget, speakerWave, 6.5, 2);

    void AnnounceStageConnection(string message)
    {
        InstructorText.Text = message;
        Speak(message);
    }

    /// <summary>
    /// The links ignore hit tests, so a left press is matched to the nearest visible link by
    /// geometry. The event is left unhandled, so boards and jacks still get their clicks.
    /// </summary>
    void SelectWireOnWorkbench(object sender, MouseButtonEventArgs e)
    {
        var p = e.GetPosition(Workbench);
        foreach (var line in new[] { flexibleCable, amplifierWaves[0], mixerRfWave, mixerLoWave, ifWave, detectorWave, audioWave, speakerWave })
        {
            if (line.Visibility != Visibility.Visible) continue;
            for (int i = 1; i < line.Points.Count; i++)
            {
                Point a = line.Points[i - 1], b = line.Points[i];
                double dx = b.X - a.X, dy = b.Y - a.Y;
                // Projected onto the segment, clamped to its ends; 225 is 15 px squared.
                double t = Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / Math.Max(.001, dx * dx + dy * dy)));
                double qx = a.X + t * dx - p.X, qy = a.Y + t * dy - p.Y;
                if (qx * qx + qy * qy < 225) { SelectConnection(line); return; }
            }
        }
        SelectConnection(null);
    }
    void SelectConnection(Polyline? line)
    {
        if (line == selectedConnection) return;
        if (selectedConnection != null) { selectedConnection.Stroke = selectedConnectionBrush; selectedConnection.StrokeThickness = selectedConnectionThickness; }
        selectedConnection = line;
        if (line == null) return;
        selectedConnectionBrush = line.Stroke; selectedConnectionThickness = line.StrokeThickness;
        line.Stroke = Brushes.White; line.StrokeThickness += 2;
    }
}
