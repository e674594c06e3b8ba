namespace QuabeVio.SharedUi.Elements;

/// <summary>A progress bar set in percent (0 to 100), as the updaters report their downloads.</summary>
public class ProgressBar : System.Windows.Controls.ProgressBar
{
    public ProgressBar() => Maximum = 100;

    public double Progress
    {
        get => Value;
        set => Value = value;
    }
}
