/*
 * Loading popup body whose whole content comes from its XAML.
 */
namespace QuabeVio.SharedUi.Elements.BuiltInPopups;

public partial class LoadingPopup : PopupBody
{
  public LoadingPopup()
  {
    InitializeComponent();
  }
}
