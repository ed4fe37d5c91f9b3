/*
 * Pairs a PDM result error code with its message; ToString returns only the message, so the error
 * prints as readable text.
 */
using EPDM.Interop.EPDMResultCode;


namespace PrivaLor.SolidWorks.PDM
{
	public class PdmError
	{
		public EdmResultErrorCodes_e ErrorCode { get; }
		public string Message { get; }

		internal PdmError(EdmResultErrorCodes_e errorCode, string message)
		{
			ErrorCode = errorCode;
			Message = message;
		}

		public override string ToString() => Message;
	}
}
