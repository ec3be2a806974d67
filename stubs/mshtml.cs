// Stand-in for mshtml, the interop assembly of Internet Explorer's HTML renderer, which no
// registry here serves. It declares only what MainWindow reads of the checkout page: the
// document's root element and that element's inner HTML. It renders nothing; on Windows the
// WebBrowser's document comes from the renderer itself.
namespace mshtml
{
    public interface HTMLDocument
    {
        IHTMLElement documentElement { get; }
    }

    public interface IHTMLElement
    {
        string innerHTML { get; }
    }
}
