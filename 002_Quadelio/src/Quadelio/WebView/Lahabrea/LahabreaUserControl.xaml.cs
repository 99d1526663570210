/*
 * Hosts a WebView2 browser that, on each Navigate call, initializes its core, sets the user agent
 * read from WebViewStrings, clears cookies and hooks static handlers for resource requests and
 * popups before loading the URL. HandleResources writes three fixed headers onto every request
 * that matches the filter, and HandleNewWindow gives popups the same agent, filter and handler.
 * GoBack and Reload use CoreWebView2 directly, so Navigate must have finished first.
 */
using Microsoft.Web.WebView2.Core;
using Resources;
using System;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace Quadelio.WebView.Lahabrea
{
    public partial class LahabreaUserControl : UserControl,IDisposable
    {
        /// <summary>
        /// Read once, when the type is first used; the same value goes into Settings and into the
        /// header set on each request.
        /// </summary>
        private static readonly string UserAgent = WebViewStrings.GetUserAgentString();

        public Uri CurrentUrl => WebView.Source;

        public LahabreaUserControl() => InitializeComponent();

        public async Task Navigate(string url) => await InitialWebView2(url);

        public void GoBack()
        {
            if (WebView.CoreWebView2.CanGoBack)
            {
                WebView.CoreWebView2.GoBack();
            }
        }

        public void Reload() => WebView.CoreWebView2.Reload();

        private async Task InitialWebView2(string url)
        {
            // Must complete first, because CoreWebView2 is null until then and every later line
            // uses it.
            await WebView.EnsureCoreWebView2Async();
            WebView.CoreWebView2.Settings.UserAgent = UserAgent;
            WebView.CoreWebView2.AddWebResourceRequestedFilter(WebViewStrings.GetResourceFilter(), CoreWebView2WebResourceContext.All);
            // This runs on every Navigate call, so each navigation starts with no stored cookies.
            WebView.CoreWebView2.CookieManager.DeleteAllCookies();
            WebView.CoreWebView2.WebResourceRequested += HandleResources;
            WebView.CoreWebView2.NewWindowRequested += HandleNewWindow;
            WebView.CoreWebView2.Navigate(url);
        }

        private static void HandleNewWindow(object sender, CoreWebView2NewWindowRequestedEventArgs args)
        {
            // The popup is handed the sending core itself, so the agent, filter and handler below
            // are applied to that same core.
            args.NewWindow = sender as CoreWebView2;
            args.NewWindow.Settings.UserAgent = UserAgent;
            args.NewWindow.AddWebResourceRequestedFilter(WebViewStrings.GetResourceFilter(), CoreWebView2WebResourceContext.All);
            args.NewWindow.WebResourceRequested += HandleResources;
        }

        private static void HandleResources(object sender, CoreWebView2WebResourceRequestedEventArgs args)
        {
            // SetHeader replaces any value the page supplied, so these headers always carry the
            // fixed values.
            args.Request.Headers.SetHeader(WebViewStrings.GetRequestedWithHeaderName(), WebViewStrings.GetRequestedWithHeaderValue());
            args.Request.Headers.SetHeader(WebViewStrings.GetSecondHeaderName(), WebViewStrings.GetSecondHeaderValue());
            args.Request.Headers.SetHeader(WebViewStrings.GetUserAgentHeaderName(), UserAgent);
        }

        public void Dispose() => WebView?.Dispose();
    }
}
