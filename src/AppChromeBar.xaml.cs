/*
 * A title-bar user control whose Trailing dependency property holds any object, with no default
 * value set, so markup can supply or bind extra content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Win11Debloater;

public partial class AppChromeBar : UserControl
{
    public static readonly DependencyProperty TrailingProperty =
        DependencyProperty.Register(nameof(Trailing), typeof(object), typeof(AppChromeBar));

    public object Trailing
    {
        get => GetValue(TrailingProperty);
        set => SetValue(TrailingProperty, value);
    }

    public AppChromeBar()
    {
        InitializeComponent();
    }
}
