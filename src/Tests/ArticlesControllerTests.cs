/*
 * Unit tests that drive ArticlesController directly with a Moq repository and check the results
 * its actions return. SetUp rebuilds a fixed set of four articles before each test, and every test
 * builds its own controller over that mock. The tests cover the paged and sorted list, the Create
 * action called with an id, and the Create action called with an article plus a comma-separated
 * tag string when the model state already holds an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using DomainModel.Abstract;
using DomainModel.Entities;
using Moq;
using NUnit.Framework;
using WebUI.Controllers;

namespace Tests
{
    [TestFixture]
    public class ArticlesControllerTests
    {
        /// <summary>
        /// Rebuilt in SetUp, so no test sees setup or data left over from another test.
        /// </summary>
        private Mock<IArticlesRepository> _mockArticlesRepository;

        [SetUp]
        public void SetUp()
        {
            // NUnit runs this before each test, so every test gets a new mock and new Article
            // objects with PostTime measured from the current clock.
            _mockArticlesRepository = new Mock<IArticlesRepository>();
            // Articles 1 to 4 were posted 1 to 4 days ago, so Id 1 is the newest and Id 4 the
            // oldest. Articles 1, 3 and 4 share category Id 1. Returns holds this one queryable,
            // so every read of Articles yields the same objects.
            _mockArticlesRepository.Setup(x => x.Articles).Returns(new List<Article>
                                                         {
                                                             new Article()
                                                                 {
                                                                     Id = 1,
                                                                     Title = "Title1",
                                                                     Body = "Body1",
                                                                     PostUserName = "User1",
                                                                     Category = new ArticleCategory()
                                                                                    {
                                                                                        Id = 1,
                                                                                        Name = "Category1"
                                                                                    },
                                                                     PostTime = System.DateTime.Now.AddDays(-1)
                                                                 },
                                                             new Article()
                                                                 {
                                                                     Id = 2,
                                                                     Title = "Title2",
                                                                     Body = "Body2",
                                                                     PostUserName = "User2",
                                                                     Category = new ArticleCategory()
                                                                                    {
                                                                                        Id = 2,
                                                                                        Name = "Category2"
                                                                                    },
                                                                     PostTime = System.DateTime.Now.AddDays(-2)
                                                                 },
                                                             new Article()
                                                                 {
                                                                     Id = 3,
                                                                     Title = "Title3",
                                                                     Body = "Body3",
                                                                     PostUserName = "User3",
                                                                     Category = new ArticleCategory()
                                                                                    {
                                                                                        Id = 1,
                                                                                        Name = "Category1"
                                                                                    },
                                                                     PostTime = System.DateTime.Now.AddDays(-3)
                                                                 },
                                                             new Article()
                                                                 {
                                                                     Id = 4,
                                                                     Title = "Title4",
                                                                     Body = "Body4",
                                                                     PostUserName = "User4",
                                                                     Category = new ArticleCategory()
                                                                                    {
                                                                                        Id = 1,
                                                                                        Name = "Category1"
                                                                                    },
                                                                     PostTime = System.DateTime.Now.AddDays(-4)
                                                                 }
                                                         }.AsQueryable());
            
        }
        
        /// <summary>
        /// Page 1 sorted by Title in descending order. Title4 sorts first by title, while a
        /// newest-first order would put Title1 first, so the check on the first item shows the sort
        /// arguments are applied.
        /// </summary>
        [Test]
        public void Articles_List()
        {
            // Arrange
            ArticlesController controller = new ArticlesController(_mockArticlesRepository.Object, null, null);

            // Act
            ViewResult result = controller.List(1, "Title", "Descending");

            //Assert
            Assert.IsNotNull(result);

            // The model must implement IList<Article>. Otherwise the as cast yields null and the
            // Count check throws instead of failing an assertion.
            IList<Article> articles = result.ViewData.Model as IList<Article>;

            Assert.IsTrue(articles.Count > 0);
            Assert.AreEqual(articles[0].Title, "Title4");
            // ViewData stores values as object, so the value must be a boxed int to equal 2. With
            // 4 articles, 2 pages means a page size of 2 or 3, since ceil(4/2) = ceil(4/3) = 2.
            Assert.AreEqual(result.ViewData["TotalPages"], 2);
            Assert.AreEqual(result.ViewData["CurrentPage"], 1);
        }

        [Test]
        public void Create_Article()
        {
            ArticlesController controller = new ArticlesController(_mockArticlesRepository.Object, null, null);

            // Id 0 is expected to redirect to the Edit action, not to render a view. The cast
            // throws InvalidCastException if a different result type comes back.
            RedirectToRouteResult result = (RedirectToRouteResult)controller.Create(0);

            Assert.AreEqual("Edit", result.RouteValues["action"]);
        }
        
        [Test]
        public void Create_Article_Failed()
        {
            ArticlesController controller = new ArticlesController(_mockArticlesRepository.Object, null, null);
            // Calling the action directly skips MVC model binding and validation, so the test adds
            // an error by hand to make ModelState invalid before the call.
            controller.ModelState.AddModelError("SomeProperty", "SomeError");

            // The tag string is passed as comma-separated text. With ModelState invalid, the
            // action is expected to show the Edit view again rather than redirect.
            ViewResult result = (ViewResult)controller.Create(new Article(), "aaa,bbb,ccc");

            Assert.AreEqual(result.ViewData.ModelState.IsValid, false);
            Assert.AreEqual(result.ViewName, "Edit");
        }

        [Test]
        public void Edit_Article()
        {
            ArticlesController controller = new ArticlesController(_mockArticlesRepository.Object, null, null);

            // First() has Id 1, an existing article. The same Create(int) action that redirects
            // for 0 must return the Edit view for it.
            ViewResult result = (ViewResult) controller.Create(_mockArticlesRepository.Object.Articles.First().Id);
            
            Assert.AreEqual(result.ViewName, "Edit");
            // The seeded articles carry no tags, so the view data entry "tags" is expected to be
            // an empty string, not null.
            Assert.AreEqual(string.Empty, result.ViewData["tags"]);
        }
        
        [Test]
        public void Edit_Article_Failed()
        {
            ArticlesController controller = new ArticlesController(_mockArticlesRepository.Object, null, null);
            controller.ModelState.AddModelError("SomeProperty", "SomeError");

            // Same as Create_Article_Failed, but with an article from the repository, so that an
            // existing Id also shows the Edit view when ModelState is invalid.
            ViewResult result = (ViewResult)controller.Create(_mockArticlesRepository.Object.Articles.First(), "aaa,bbb,ccc");

            Assert.AreEqual(result.ViewData.ModelState.IsValid, false);
            Assert.AreEqual(result.ViewName, "Edit");
        }
        
    }
}
