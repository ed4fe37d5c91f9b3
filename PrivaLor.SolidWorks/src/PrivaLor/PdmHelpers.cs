/*
 * Runs PDM calls and catches a thrown COMException, turning it into a PdmError that holds the
 * error code, cast to the PDM result-code enum, and the message. Other exception types still
 * propagate. On success, pdmError is null.
 */
using System;
using EPDM.Interop.epdm;
using PrivaLor.SolidWorks.PDM;

namespace PrivaLor
{
	internal static class PdmHelpers
	{
		public static bool TryAction(Action action, out PdmError pdmError)
		{
			if (action == null)
			{
				throw new ArgumentNullException(nameof(action));
			}

			try
			{
				action.Invoke();
				pdmError = null;
				return true;
			}
			catch (System.Runtime.InteropServices.COMException ex)
			{
				pdmError = new PdmError((EPDM.Interop.EPDMResultCode.EdmResultErrorCodes_e)ex.ErrorCode, ex.Message);
				return false;
			}
		}

		public static T TryGetObject<T>(Func<T> function, out PdmError pdmError)
		{
			if (function == null)
			{
				throw new ArgumentNullException(nameof(function));
			}

			try
			{
				T item = function.Invoke();	
				pdmError = null;
				return item;
			}
			catch (System.Runtime.InteropServices.COMException ex)
			{
				pdmError = new PdmError((EPDM.Interop.EPDMResultCode.EdmResultErrorCodes_e)ex.ErrorCode, ex.Message);
				// On failure the caller gets default(T): null for reference types, zero for value
				// types.
				return default;
			}
		}

		public static TResult TryGetPdmObject<T, TResult>(Func<T> function, out PdmError pdmError) where T : IEdmObject5
			where TResult : PdmObject<T>
		{
			T item = TryGetObject(function, out pdmError);
			// A call that returns null without throwing also gives null, with pdmError null, so
			// pdmError alone does not show that case.
			return item != null ? Helpers.CreateInstance<T, TResult>(item) : null;
		}

		public static TResult TryGetSolidWorksObject<T, TResult>(Func<T> function, out PdmError pdmError) where TResult : SolidWorksObject<T>
		{
			T item = TryGetObject(function, out pdmError);
			return item != null ? Helpers.CreateInstance<T, TResult>(item) : null;
		}
	}
}
