/*
 * Sets up routing and the data store when the application starts. One SqliteRepository is built
 * from the "Site" connection string and gets the schema applied on every start. It is then handed
 * to the controller factory, so all controllers share it.
 */
using System.IO;
using System.Web;
using System.Web.Configuration;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Routing;
using DomainModel.Concrete;

namespace WebUI
{
    public class MvcApplication : HttpApplication
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // The empty path and "Articles" are matched before the general pattern, so they reach
            // their Index actions.
            routes.MapRoute(null, "", new { controller = "Home", action = "Index" });
            routes.MapRoute(null, "Articles", new { controller = "Articles", action = "Index" });
            routes.MapRoute(null, "{controller}/{action}/{id}", new { action = "Index", id = UrlParameter.Optional });
        }

        protected void Application_Start()
        {
            RegisterRoutes(RouteTable.Routes);

            var repository = new SqliteRepository(WebConfigurationManager.ConnectionStrings["Site"].ConnectionString);
            repository.CreateTables(File.ReadAllText(HostingEnvironment.MapPath("~/App_Data/Schema.sql")));
            ControllerBuilder.Current.SetControllerFactory(new RepositoryControllerFactory(repository));
        }
    }
}
