/*
 * Passes the document's page count to a callback whenever an iText document event shows that the
 * count has changed.
 */
using iText.Kernel.Events;

namespace DrateZa
{
    class PdfDocumentEventHandler : IEventHandler
    {
        private readonly Action<int> pageCountUpdated;
        /// <summary>
        /// Starting at int.MinValue makes sure the first document event always reports.
        /// </summary>
        private int lastPageCount = int.MinValue;

        public PdfDocumentEventHandler(Action<int> pageCountUpdated)
        {
            this.pageCountUpdated = pageCountUpdated;
        }

        public void HandleEvent(Event currentEvent)
        {
            if (currentEvent is PdfDocumentEvent documentEvent)
            {
                var currentPageCount = documentEvent.GetDocument().GetNumberOfPages();
                if (lastPageCount != currentPageCount)
                {
                    lastPageCount = currentPageCount;
                    // A null callback is skipped.
                    pageCountUpdated?.Invoke(currentPageCount);
                }
            }
        }
    }
}
