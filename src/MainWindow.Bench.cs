using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RenneRen;

/// <summary>
/// The workbench's own handling: selecting, moving, rotating, dropping and removing boards, the
/// keys and the instructor panel's buttons.
/// </summary>
public partial class MainWindow
{
    void Select(Module m)
    {
        selected = m;
        InstructorText.Text = m.Function;
    }

    void Speak(string text) => SpeechController.Speak(this, text);

    /// <summary>
    /// The previous board gets its own border brush back; each board's brush is kept the first
    /// time it is selected.
    /// </summary>
    void SelectWorkbenchBoard(Border board, Module m)
    {
        if (selectedBoard != null && selectedBoard != board && originalBoardBorders.TryGetValue(selectedBoard, out var previous))
            selectedBoard.BorderBrush = previous;
        if (!originalBoardBorders.ContainsKey(board)) originalBoardBorders[board] = board.BorderBrush;
        selectedBoard = board;
        board.BorderBrush = Brushes.DeepSkyBlue;
        ZoomReadout.Text = $"{SelectedBoardScale() * 100:0}%";
        Select(m);
    }

    /// <summary>
    /// Each right-click adds 90° clockwise about the board's centre; the jack points read the angle
    /// from boardAngles.
    /// </summary>
    void RotateBoard(Border board)
    {
        int angle = ((boardAngles.TryGetValue(board, out var a) ? a : 0) + 90) % 360;
        boardAngles[board] = angle;
        board.RenderTransformOrigin = new Point(.5, .5);
        board.RenderTransform = new RotateTransform(angle);
    }

    /// <summary>
    /// Opens the module's classroom beside the bench. The speaker's load is covered by the audio
    /// amplifier's live lab.
    /// </summary>
    void OpenTutorial(Module m)
    {
        Window? tutorial = m.Name switch
        {
            "ANTENNA" => new AntennasTransmissionLinesWindow(),
            "RF TUNER" => new RfSchematicWindow(),
            "RF AMPLIFIER" => new RfAmplifierClassroomWindow(),
            "MIXER" => new MixerClassroomWindow(),
            "LOCAL OSCILLATOR" => new LocalOscillatorClassroomWindow(),
            "455 kHz IF" => new IfAmplifierClassroomWindow(),
            "AM DETECTOR" => new AmDetectorClassroomWindow(),
            "AUDIO AMPLIFIER" or "SPEAKER" => new AudioAmplifierClassroomWindow(),
            _ => null
        };
        if (tutorial == null) return;
        tutorial.Owner = this;
        tutorial.Show();
    }

    void Workbench_Drop(object sender, DragEventArgs e)
    {
        if (e.Data.GetData("RenneRen.Module") is Module m && !HasBoardOnBench(m)) AddBoard(m, e.GetPosition(Workbench));
    }

    /// <summary>
    /// Moves the captured board with the pointer once it has gone the system drag distance, and
    /// lets a pending cable's preview follow the pointer.
    /// </summary>
    void Workbench_MouseMove(object sender, MouseEventArgs e)
    {
        var p = e.GetPosition(Workbench);
        if (cableStart != null) cablePreview.Points = MakeCablePoints(OutputPoint(cableStart), p);
        if (dragged == null || e.LeftButton != MouseButtonState.Pressed) return;
        if (!boardMoved && Math.Abs(p.X - boardDownPoint.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(p.Y - boardDownPoint.Y) < SystemParameters.MinimumVerticalDragDistance) return;
        boardMoved = true;
        Canvas.SetLeft(dragged, Math.Max(0, p.X - dragOffset.X));
        Canvas.SetTop(dragged, Math.Max(0, p.Y - dragOffset.Y));
    }

    void Window_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape && cableStart != null)
        {
            cableStart = null; cablePreview.Visibility = Visibility.Hidden;
            InstructorText.Text = "Cable cancelled.";
            e.Handled = true;
        }
        else if (e.Key == Key.Delete && selectedBoard != null)
        {
            RemoveBoard(selectedBoard);
            e.Handled = true;
        }
    }

    /// <summary>
    /// Takes the board off the bench and ends every link in which it is source or target, so a
    /// broken receiver stops the station.
    /// </summary>
    void RemoveBoard(Border board)
    {
        bool Ends(Border? source, Border? target) => source == board || target == board;
        if (Ends(linkedAntenna, linkedTuner)) DisconnectCable();
        if (Ends(amplifierSource, amplifierTarget))
        {
            amplifierConnected = false; amplifierSource = amplifierTarget = null; amplifierCable.Visibility = Visibility.Collapsed;
            foreach (var wave in amplifierWaves) wave.Visibility = Visibility.Collapsed;
        }
        if (Ends(mixerRfSource, mixerRfTarget)) { mixerRfConnected = false; mixerRfSource = mixerRfTarget = null; mixerRfWave.Visibility = Visibility.Collapsed; }
        if (Ends(mixerLoSource, mixerLoTarget)) { mixerLoConnected = false; mixerLoSource = mixerLoTarget = null; mixerLoWave.Visibility = Visibility.Collapsed; }
        if (Ends(ifSource, ifTarget)) { ifConnected = false; ifSource = ifTarget = null; ifWave.Visibility = Visibility.Collapsed; }
        if (Ends(detectorSource, detectorTarget)) { detectorConnected = false; detectorSource = detectorTarget = null; detectorWave.Visibility = Visibility.Collapsed; }
        if (Ends(audioSource, audioTarget)) { audioConnected = false; audioSource = audioTarget = null; audioWave.Visibility = Visibility.Collapsed; }
        if (Ends(speakerSource, speakerTarget)) { speakerConnected = false; speakerSource = speakerTarget = null; speakerWave.Visibility = Visibility.Collapsed; }
        if (cableStart == board) { cableStart = null; cablePreview.Visibility = Visibility.Hidden; }
        SelectConnection(null);
        Workbench.Children.Remove(board);
        originalBoardSizes.Remove(board); originalBoardBorders.Remove(board); boardAngles.Remove(board);
        if (selectedBoard == board) { selectedBoard = null; ZoomReadout.Text = "100%"; }
        CheckStation();
    }

    void ClearBench_Click(object sender, RoutedEventArgs e)
    {
        foreach (var board in Workbench.Children.OfType<Border>().Where(b => b.Tag is Module).ToList()) RemoveBoard(board);
        StopStation();
        placedCount = 0;
    }

    void SpeakExplanation_Click(object sender, RoutedEventArgs e) => Speak(InstructorText.Text);

    void ExploreSelected_Click(object sender, RoutedEventArgs e)
    {
        if (selected != null) OpenTutorial(selected);
    }

    void MuteAudio_Click(object sender, RoutedEventArgs e)
    {
        stationPlayer.IsMuted = !stationPlayer.IsMuted;
        ((Button)sender).Content = stationPlayer.IsMuted ? "UNMUTE AUDIO" : "MUTE AUDIO";
    }
}
