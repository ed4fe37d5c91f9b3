/*
 * Derived pages supply AddControls, and the constructor runs setup in a fixed order: check
 * arguments, build the handler from the callback, create the page through the add-in's
 * application, then add controls only if creation succeeded. A failure inside AddControls is shown
 * to the user as a warning and swallowed, so construction still completes.
 */
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;
using System;

namespace PrivaLor.SolidWorks
{
	/// <summary>
	/// Template class for implementing SolidWorks PMP API without having to define everything each time
	/// </summary>
	/// <typeparam name="THandler">Class that is implementing the IPropertyManagerPage2Handler9 interface</typeparam>
	public abstract class SolidWorksPropertyManagerPage<THandler> where THandler : IPropertyManagerPage2Handler9
	{
		public SolidWorksPropertyManagerPage(string title, ISolidWorksAddin addin, Func<SolidWorksPropertyManagerPage<THandler>, THandler> handlerCallback, swPropertyManagerPageOptions_e options = swPropertyManagerPageOptions_e.swPropertyManagerOptions_OkayButton | swPropertyManagerPageOptions_e.swPropertyManagerOptions_CancelButton)
		{
			Addin = addin ?? throw new ArgumentNullException(nameof(addin));
			if (handlerCallback == null) throw new ArgumentNullException(nameof(handlerCallback));

			// The callback runs before PropertyManagerPage is assigned, so the handler it builds
			// sees that property as null at this point.
			Handler = handlerCallback(this);

			PropertyManagerPage = Addin.SolidWorksApplication.CreatePropertyManagerPage(title, options, Handler, out var status);
			if (PropertyManagerPage != null && status == swPropertyManagerPageStatus_e.swPropertyManagerPage_Okay)
				try
				{
					// Called from the base constructor, so it runs before the derived class's
					// constructor body; fields set there are still unset.
					AddControls();
				}
				catch (Exception ex)
				{
					Addin.SolidWorksApplication.SendMessageToUser(ex.Message, swMessageBoxIcon_e.swMbWarning, swMessageBoxBtn_e.swMbOk);
				}
		}


		public ISolidWorksAddin Addin { get; }

		public THandler Handler { get; }

		public SolidWorksPropertyManagerPage PropertyManagerPage { get; }

		protected abstract void AddControls();

		public virtual void Show()
		{
			// Throws NullReferenceException when page creation failed and PropertyManagerPage is
			// null.
			PropertyManagerPage.Show(swPropertyManagerPageShowOptions_e.swPropertyManagerPageShow_Standard);
		}
	}
}
