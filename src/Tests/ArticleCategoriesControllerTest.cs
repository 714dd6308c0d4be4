/*
 * NUnit tests that run ArticleCategoriesController against mocked repositories. SetUp builds fresh
 * mocks before each test and gives the articles mock a fixed set of categories. Each test then
 * builds its own controller, calls one action and checks one value in the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using DomainModel.Abstract;
using DomainModel.Entities;
using Moq;
using WebUI.Controllers;
using System.Web.Mvc;

namespace Tests
{
    [TestFixture] 
    public class ArticleCategoriesControllerTest
    {
        /// <summary>
        /// Replaced in SetUp before every test, so setups never carry over between tests.
        /// </summary>
        private Mock<IArticlesRepository> _mockArticlesRepository;
        private Mock<IAuthoritiesRepository> _mockAuthoritiesRepository;

        [SetUp]
        public void SetUp()
        {
            _mockArticlesRepository = new Mock<IArticlesRepository>();
            // No setups are added here, so any member a test reaches returns Moq's defaults.
            _mockAuthoritiesRepository = new Mock<IAuthoritiesRepository>();

            // Two categories are roots with a null ParentId, and Category3 names itself as its
            // parent.
            _mockArticlesRepository.Setup(x => x.Categories).Returns(
                new List<ArticleCategory>{
                    new ArticleCategory(){ Id = 1, Name="Category1", ParentId = null},
                    new ArticleCategory(){ Id = 2, Name="Category2", ParentId =1},
                    new ArticleCategory(){ Id = 3, Name="Category3", ParentId = 3},
                    new ArticleCategory(){ Id = 4, Name="Category4", ParentId = null}
                }.AsQueryable<ArticleCategory>());

        }

        [Test]
        public void Categories_List()
        {
            ArticleCategoriesController controller = new ArticleCategoriesController(_mockArticlesRepository.Object, _mockAuthoritiesRepository.Object);
            // If List returns some other result type, this cast throws and the test fails.
            ViewResult result = (ViewResult)controller.List(0);
            Assert.AreEqual(0, result.ViewData["ParentId"]);
        }

        [Test]
        public void Create_Category()
        {
            ArticleCategoriesController controller = new ArticleCategoriesController(_mockArticlesRepository.Object,_mockAuthoritiesRepository.Object);
            // Create(0) must redirect to the Edit action rather than render a view.
            RedirectToRouteResult result = (RedirectToRouteResult)controller.Create(0);
            Assert.AreEqual("Edit",result.RouteValues["action"]);
        }
    }
}
