/*
 * Builds each controller by calling its first public constructor with the one SqliteRepository for
 * every parameter. This works because that repository implements each of the repository interfaces
 * the controllers ask for.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Web.Mvc;
using System.Web.Routing;
using DomainModel.Concrete;

namespace WebUI
{
    /// <summary>
    /// Builds every controller with the one repository for each of its constructor's parameters.
    /// </summary>
    public class RepositoryControllerFactory : DefaultControllerFactory
    {
        private readonly SqliteRepository _repository;

        public RepositoryControllerFactory(SqliteRepository repository)
        {
            _repository = repository;
        }

        protected override IController GetControllerInstance(RequestContext requestContext, Type controllerType)
        {
            // A null type, for a request naming no known controller, is left to the base factory.
            if (controllerType == null)
                return base.GetControllerInstance(requestContext, controllerType);

            ConstructorInfo constructor = controllerType.GetConstructors()[0];
            // A parameterless constructor, as on HomeController, gets an empty array.
            return (IController)constructor.Invoke(constructor.GetParameters().Select(x => (object)_repository).ToArray());
        }
    }
}
