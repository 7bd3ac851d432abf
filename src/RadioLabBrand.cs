/*
 * Builds the shared look of the app's WPF screens, with a brown ink colour on a cream paper
 * background, as ready-made logo, text, button and window styling that callers place into their
 * own layouts.
 */
using System; using System.Windows; using System.Windows.Controls; using System.Windows.Media;
namespace RenneRen;
internal static class RadioLabBrand{public static readonly Brush Ink=new SolidColorBrush(Color.FromRgb(77,48,27));
public static readonly Brush Paper=new SolidColorBrush(Color.FromRgb(246,232,202));
/// <summary>
/// Height follows width at a 0.49 ratio, so the default 320 gives 156.8, and Uniform stretch keeps
/// the image's proportions inside that box.
/// </summary>
public static Image Logo(double width=320)=>new(){Source=new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Assets/MELDANIX_Software_Works_Logo.png",UriKind.Absolute)),Width=width,Height=width*0.49,Stretch=Stretch.Uniform,HorizontalAlignment=HorizontalAlignment.Center,Margin=new Thickness(0,0,0,12)};
/// <summary>
/// Line spacing scales with font size; the default 15 gives 23.25.
/// </summary>
public static TextBlock Text(string value,double size=15,bool bold=false)=>new(){Text=value,TextWrapping=TextWrapping.Wrap,Foreground=Ink,FontSize=size,FontWeight=bold?FontWeights.Bold:FontWeights.Normal,Margin=new Thickness(0,5,0,8),LineHeight=size*1.55};
public static Button Button(string label,RoutedEventHandler click){Button button=new(){Content=label,Padding=new Thickness(18,7,18,7),Margin=new Thickness(5),Background=new SolidColorBrush(Color.FromRgb(225,195,146)),Foreground=Ink,BorderBrush=new SolidColorBrush(Color.FromRgb(150,104,56)),FontWeight=FontWeights.SemiBold};button.Click+=click;return button;}
/// <summary>
/// The minimum size stays 620 by 490 whatever width and height are passed in.
/// </summary>
public static void Style(Window window,string title,double width,double height){window.Title=title;window.Width=width;window.Height=height;window.MinWidth=620;window.MinHeight=490;window.WindowStartupLocation=WindowStartupLocation.CenterOwner;window.Background=Paper;window.ResizeMode=ResizeMode.CanResize;window.FontFamily=new System.Windows.Media.FontFamily("Segoe UI");}}
