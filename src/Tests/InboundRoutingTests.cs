/*
 * Checks that the application's own route table maps incoming URLs to the expected controller and
 * action. Each test gives TestRoute an app-relative URL and an anonymous object of expected
 * values. TestRoute registers the real routes, feeds the URL through a mocked request and compares
 * each expected value with the matched route data.
 */
using System.Web;
using System.Web.Routing;
using Moq;
using NUnit.Framework;
using WebUI;

namespace Tests
{
    [TestFixture]
    public class InboundRoutingTests 
    {
        [Test]
        public void Slash_Goes_To_Home()
        {
            TestRoute("~/", new { controller = "Home", action = "Index" });
        }
        
        [Test]
        public void Slash_Articles_Goes_To_All_Articles()
        {
            TestRoute("~/Articles", new { controller = "Articles", action = "Index" });
        }
        
        [Test]
        public void Anything_Slash_Else_Goes_To_Else_On_AnythingController()
        {
            TestRoute("~/Anything/Else", new { controller = "Anything", action = "Else" });
        }
        
        /// <summary>
        /// Properties of expectedValues that are set to null assert that the route leaves that key
        /// unset.
        /// </summary>
        private void TestRoute(string url, object expectedValues)
        {
            // Arrange
            RouteCollection routes = new RouteCollection();
            // Uses the same registration the application runs, so the test follows any change to
            // the routes.
            MvcApplication.RegisterRoutes(routes);
            Mock<HttpContextBase> httpContext = new Mock<HttpContextBase>();
            Mock<HttpRequestBase> httpRequest = new Mock<HttpRequestBase>();
            httpContext.Setup(x => x.Request).Returns(httpRequest.Object);
            // Routing reads the URL to match from AppRelativeCurrentExecutionFilePath, so only
            // this property needs a real value. It must start with "~/".
            httpRequest.Setup(x => x.AppRelativeCurrentExecutionFilePath).Returns(url);
            
            // Act
            RouteData routeData = routes.GetRouteData(httpContext.Object);

            // GetRouteData returns null when no route matches the URL.
            Assert.IsNotNull(routeData);

            RouteValueDictionary expectations= new RouteValueDictionary(expectedValues);

            foreach (var kv in expectations)
            {
                if (kv.Value == null)
                    Assert.IsNull(routeData.Values[kv.Key]);
                else
                    Assert.AreEqual(kv.Value.ToString(), routeData.Values[kv.Key].ToString());
            }
        }
    }
}
