/*
 * WPF window that builds its content only once the eDrawings interop loads for the given class ID.
 * Outside a process named devenv, it then hosts an EDrawingsHost inside a WindowsFormsHost added
 * to MyGrid.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace SolidQueue;

public partial class eDrawingControl : Window
{
	public const string eDrawingsClsid = "{22945A69-1191-4DCF-9E6F-409BDE94D101}";

	public const string eDrawingsInteropAssemblyNamespace = "EModelView";

	public EDrawingsHost EDrawingsHost { get; set; }

	public eDrawingControl()
	{
		// If loading fails, InitializeComponent is skipped and the window stays empty.
		if (DynamicInterop.LoadDyanmicInterop("{22945A69-1191-4DCF-9E6F-409BDE94D101}", "EModelView"))
		{
			InitializeComponent();
			if (!CalledFromDesigner())
			{
				InitControl();
			}
		}
	}

	private void InitControl()
	{
		EDrawingsHost = new EDrawingsHost();
		MyGrid.Children.Add(new WindowsFormsHost
		{
			Child = EDrawingsHost
		});
	}

	private bool CalledFromDesigner()
	{
		return Process.GetCurrentProcess().ProcessName == "devenv";
	}
}
