/*
 * Gives handlers access to the application wrapper and to the list of document handlers.
 */
using System.Collections.Generic;

namespace PrivaLor.SolidWorks
{
    public interface IDocumentEventHandlerManager
    {
        SolidWorksApplication SolidWorksApplication { get; }
        List<IDocumentsHandler> DocumentsHandlers { get; }
    }
}
