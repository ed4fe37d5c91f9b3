/*
 * Hosts the ActiveX control with the given class ID and raises ControlLoaded once, on first
 * creation. The control is passed as EModelViewControl, or null if the cast fails.
 */
using System;
using System.Windows.Forms;
using EModelView;

namespace SolidQueue;

public class EDrawingsHost : AxHost
{
	private bool m_IsLoaded;

	public event Action<EModelViewControl> ControlLoaded;

	public EDrawingsHost()
		: base("22945A69-1191-4DCF-9E6F-409BDE94D101")
	{
		m_IsLoaded = false;
	}

	protected override void OnCreateControl()
	{
		base.OnCreateControl();
		if (!m_IsLoaded)
		{
			m_IsLoaded = true;
			this.ControlLoaded?.Invoke(base.GetOcx() as EModelViewControl);
		}
	}
}
