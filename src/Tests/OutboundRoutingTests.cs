/*
 * Checks that the application's route table turns controller and action values back into the
 * expected URLs. GetOutboundUrl registers the real routes over a mocked context with application
 * path "/" and a response that returns paths unchanged, then asks the routes for a virtual path.
 * The tests compare that path with the short form the routes should produce, such as "/" for
 * Home/Index.
 */
using System.Web;
using System.Web.Routing;
using Moq;
using NUnit.Framework;
using WebUI;

namespace Tests
{
    [TestFixture]
    public class OutboundRoutingTests 
    {   
        //Our custom implementation of the system code so that we can test our routing
        private class FakeResponse : HttpResponseBase 
        {
            /// <summary>
            /// The HttpResponseBase members throw NotImplementedException by default, and URL
            /// generation passes the path through this method, so it must be overridden to return
            /// the path unchanged.
            /// </summary>
            public override string ApplyAppPathModifier(string virtualPath)
            {
                return virtualPath;
            }
        }

        [Test]
        public void Home_Is_At_Slash()
        {
            string url = GetOutboundUrl(new { controller = "Home", action = "Index" });
            Assert.AreEqual("/", url);
        }
        
        [Test]
        public void All_Articles_Is_At_Slash_Articles()
        {
            string url = GetOutboundUrl(new { controller = "Articles", action = "Index"});
            Assert.AreEqual("/Articles", url);
        }
        
        [Test]
        public void AnythingController_Else_Action_Is_At_Anything_Slash_Else()
        {
            string url = GetOutboundUrl(new { controller = "Anything", action = "Else" });
            Assert.AreEqual("/Anything/Else", url);
        }
        
        /// <summary>
        /// An empty RouteData means no values come from a current request, so the URL depends only
        /// on routeValues. If no route matches, GetVirtualPath returns null and reading VirtualPath
        /// throws.
        /// </summary>
        private string GetOutboundUrl(object routeValues)
        {
            // Arrange
            RouteCollection routes = new RouteCollection();
            MvcApplication.RegisterRoutes(routes);
            Mock<HttpContextBase> httpContext = new Mock<HttpContextBase>();
            Mock<HttpRequestBase> httpRequest = new Mock<HttpRequestBase>();
            FakeResponse fakeResponse = new FakeResponse();
            httpContext.Setup(x => x.Request).Returns(httpRequest.Object);
            httpContext.Setup(x => x.Response).Returns(fakeResponse);
            // With the application rooted at "/", the generated paths start with "/" and no
            // virtual-directory prefix is added.
            httpRequest.Setup(x => x.ApplicationPath).Returns("/");

            RequestContext context = new RequestContext(httpContext.Object, new RouteData());
            RouteValueDictionary values = new RouteValueDictionary(routeValues);

            return routes.GetVirtualPath(context, values).VirtualPath;
        }
    }
}
