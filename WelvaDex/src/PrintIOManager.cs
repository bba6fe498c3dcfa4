/*
 * Prints a FixedDocument through a user-chosen print queue. OnPrint stores the document and its
 * page count, shows a dialog with page ranges enabled, and on confirmation hands off to
 * PerformPrintRun. That run turns the chosen range into zero-based indices. It then takes one of
 * two paths: it scales each page to the ticket's paper size and writes it directly, or, for the
 * XPS writer queue, it reads pages through the nested PageRangeDocumentPaginator. Pages go to a
 * visuals collator in one batch, the first write error is logged and stops the run, and the result
 * says whether any page was written.
 */
using System;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Printing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Xps;
using WNBUtility;

namespace WelvaDex
{
  public class PrintIOManager
  {
    public PrintIOManager()
    {
    }

    /// <summary>
    /// Set by OnPrint and read by PerformPrintRun to clamp a user range, so OnPrint must run before
    /// any print run.
    /// </summary>
    private int PageCount
    {
        get;
        set;
    }
    private FixedDocument Document
    {
        get;
        set;
    }

    /// <summary>
    /// Returns false without a dialog when fixedDc is null, false when the dialog is cancelled, and
    /// otherwise the print run's result.
    /// </summary>
    public bool OnPrint(FixedDocument fixedDc)
    {
        if(fixedDc != null)
        {
            PageCount = fixedDc.Pages.Count;
            Document = fixedDc;
            
            PrintDialog printDlg = new PrintDialog();
            printDlg.UserPageRangeEnabled = true;
            printDlg.PrintTicket = printDlg.PrintQueue.UserPrintTicket;
            printDlg.PrintTicket.PageOrientation = PageOrientation.Portrait;
            printDlg.PrintQueue = LocalPrintServer.GetDefaultPrintQueue();
            if(printDlg.ShowDialog() == true)
            {
                return PerformPrintRun(printDlg);
            }
        }
        return false;
    }

    private bool PerformPrintRun(PrintDialog printDialog)
    {
        Mouse.SetCursor(Cursors.Wait);
        int startIndex = 0, endIndex = 0;

        FixedDocument fixedDc = Document;
        DocumentPaginator paginator = fixedDc.DocumentPaginator;
        if (printDialog.PageRangeSelection == PageRangeSelection.AllPages)
        {
            startIndex = 0;
            endIndex = (paginator.PageCount - 1);
        }
        else
        {
            PageRange pageRange = printDialog.PageRange;
            // Dialog page numbers are one-based and only the upper end is clamped. For example,
            // pages 2 to 10 of a 5-page document give startIndex 1 and endIndex 9, which is
            // clamped to 4, so indices 1 to 4 print.
            startIndex = pageRange.PageFrom - 1;
            endIndex = printDialog.PageRange.PageTo - 1;
            endIndex = (endIndex < PageCount - 1) ? endIndex : PageCount - 1;
        }

        // Set true by the first successful write and never reset, so a failure after some pages
        // still ends the batch and returns true.
        bool printSucc = false;
        // Every queue except the XPS writer takes the scaled direct path; the XPS writer takes the
        // range-paginator path below.
        if (printDialog.PrintQueue.Name != "Microsoft XPS Document Writer")
        {
            XpsDocumentWriter xpsWriter =
                PrintQueue.CreateXpsDocumentWriter(printDialog.PrintQueue);
            VisualsToXpsDocument visualToDC = (VisualsToXpsDocument)xpsWriter.CreateVisualsCollator();
            Size m_scale = GetScalingFactor(paginator, printDialog);
            Size pageSize = GetPaperSize(printDialog);
            visualToDC.BeginBatchWrite();
            for (int i = startIndex; i <= endIndex; ++i )
            {
                PageContent fixedPage = fixedDc.Pages[i];
                // Measure, arrange and layout update at paper size run after the scale is set, so
                // the written visual carries the scaled layout.
                fixedPage.Child.LayoutTransform = new ScaleTransform(m_scale.Width, m_scale.Height);
                fixedPage.Child.Measure(pageSize);
                fixedPage.Child.Arrange(new Rect(pageSize));
                fixedPage.Child.UpdateLayout();  
                try
                {
                    visualToDC.Write(fixedPage.Child);
                    printSucc = true;
                }
                catch (Exception ex)
                {
                    WNSystem.GetSystem().WriteLog("PrintIO",
                        WNBUtility.LOG_LEVEL.MAX, ex.Message);
                    break;
                }
            }
            // EndBatchWrite runs only if a page was written; a break on the first page leaves the
            // batch unended.
            if(printSucc)
            {
              visualToDC.EndBatchWrite();
            }
        }
        else
        {
          XpsDocumentWriter xpsWriter =
              PrintQueue.CreateXpsDocumentWriter(printDialog.PrintQueue);
          VisualsToXpsDocument visualToDC =
              (VisualsToXpsDocument)xpsWriter.CreateVisualsCollator();
          visualToDC.BeginBatchWrite();

          PageRange pageRange = new PageRange(startIndex + 1, endIndex + 1);
          PrintIOManager.PageRangeDocumentPaginator rangePaginator =
            new PrintIOManager.PageRangeDocumentPaginator(fixedDc.DocumentPaginator, pageRange);

          for (int i = 0; i < rangePaginator.PageCount; i++)
          {
             DocumentPage page = rangePaginator.GetPage(i);
             try
             {
                // Writes each fixed page's first child with the dialog's ticket and without the
                // scaling used on the other path.
                visualToDC.Write(((FixedPage)(page.Visual)).Children[0],
                                    printDialog.PrintTicket);
                printSucc = true;
             }
             catch (Exception ex)
             {
                 WNSystem.GetSystem().WriteLog("PrintIO",
                         WNBUtility.LOG_LEVEL.MAX, ex.Message);
                 break;
             }
          }
          if(printSucc)
          {
            visualToDC.EndBatchWrite();
          }
        }

        // Waits at most 5000 ms for a full collection before restoring the arrow cursor and
        // returning.
        GC.Collect();
        GC.WaitForFullGCComplete(5000);
        Mouse.SetCursor(Cursors.Arrow);
        return printSucc;
    }

    /// <summary>
    /// Divides paper size by the paginator's page size on each axis, so 800 by 1000 paper over a
    /// 400 by 500 page gives a factor of 2 by 2.
    /// </summary>
    private Size GetScalingFactor(DocumentPaginator documentPaginator, PrintDialog printDialog)
    {
      Size paperSize = GetPaperSize(printDialog);
      return
        new Size
        {
          Width = paperSize.Width / (double)(documentPaginator.PageSize.Width),
          Height = paperSize.Height / (double)(documentPaginator.PageSize.Height)
        };
    }

    private Size GetPaperSize(PrintDialog printDialog)
    {
      PrintTicket printTicket = printDialog.PrintTicket;
      double width = (double)printTicket.PageMediaSize.Width;
      double height = (double)printTicket.PageMediaSize.Height;
      return
        new Size { Width = width, Height = height };
    }


      /// <summary>
      /// Exposes a one-based inclusive range of another paginator as pages numbered from zero. It
      /// clamps the end to the inner page count and passes page size and source through.
      /// </summary>
      public class PageRangeDocumentPaginator : DocumentPaginator
    {
      private int _startIndex;
      private int _endIndex;
      private DocumentPaginator _paginator;

      public PageRangeDocumentPaginator(DocumentPaginator paginator, PageRange pageRange)
      {
        _startIndex = pageRange.PageFrom - 1;
        _endIndex = pageRange.PageTo - 1;
        _paginator = paginator;
        // Range 2 to 9 over a 5-page paginator gives _startIndex 1 and _endIndex 4, so PageCount
        // is 4 and GetPage(0) returns inner page 1.
        _endIndex = Math.Min(_endIndex, _paginator.PageCount - 1);
      }

      public override DocumentPage GetPage(int pageNumber)
      {
        return _paginator.GetPage(pageNumber + _startIndex);
      }

      public override bool IsPageCountValid
      {
        get { return true; }
      }

      /// <summary>
      /// Returns zero when the start is past the last inner page or after the clamped end, so a
      /// loop over PageCount writes nothing.
      /// </summary>
      public override int PageCount
      {
        get
        {
          if (_startIndex > _paginator.PageCount - 1)
          {
            return 0;
          }
          if (_startIndex > _endIndex)
          {
            return 0;
          }
          return _endIndex - _startIndex + 1;
        }
      }

      public override Size PageSize
      {
        get { return _paginator.PageSize; }
        set { _paginator.PageSize = value; }
      }

      public override IDocumentPaginatorSource Source
      {
        get { return _paginator.Source; }
      }
    }
  }
}
