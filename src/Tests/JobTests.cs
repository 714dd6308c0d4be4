/*
 * Unit tests of the controllers against Moq mocks of the repository interfaces, checking the job
 * each action does without any database. Each test builds its controller by hand, passing null for
 * the repositories the controller's actions never touch. Results are read back from the returned
 * ViewResult or RedirectToRouteResult. Saves on a mock only record the call for Verify.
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
    /// <summary>
    /// The jobs that the other fixtures leave untested: the valid saves, the category filter,
    /// the article pages sorted by time, and the answers on a question's page.
    /// </summary>
    [TestFixture]
    public class JobTests
    {
        [Test]
        public void Articles_List_Sorts_By_PostTime_And_Pages()
        {
            var repository = new Mock<IArticlesRepository>();
            // Article i was posted i days ago, so ascending by time gives ids 4, 3, 2, 1, and page
            // 2 with a page size of 3 skips three of them, leaving id 1.
            repository.Setup(x => x.Articles).Returns(Enumerable.Range(1, 4).Select(i => new Article { Id = i, PostTime = DateTime.Now.AddDays(-i) }).AsQueryable());
            ArticlesController controller = new ArticlesController(repository.Object, null, null);

            ViewResult result = controller.List(2, "PostTime", "Ascending");

            // Oldest first, so the second page holds only the newest article.
            Assert.AreEqual(new[] { 1 }, ((IList<Article>)result.ViewData.Model).Select(x => x.Id));
            // Index is List's first page, newest first, rendered under the List view name.
            Assert.AreEqual("List", controller.Index().ViewName);
        }

        [Test]
        public void Create_Article_Saves_Tags_And_Keeps_PostTime_Of_Existing_One()
        {
            var repository = new Mock<IArticlesRepository>();
            ArticlesController controller = new ArticlesController(repository.Object, null, null);
            // Id 0 marks a new article, so Create must set its PostTime to now.
            var article = new Article { Title = "Title", Body = "Body", Category = new ArticleCategory { Id = 2 } };
            // The drop-down binds only Category.Id, so the category's own Name is missing.
            controller.ModelState.AddModelError("Category.Name", "The Name field is required.");

            // The tag text splits into " aaa", " bbb", "" and "ccc"; trimming and dropping empties
            // gives aaa, bbb, ccc. Create removes the added Category.Name error, so the save still
            // happens.
            var result = (RedirectToRouteResult)controller.Create(article, " aaa, bbb,,ccc");

            Assert.AreEqual("Index", result.RouteValues["action"]);
            Assert.AreEqual(new[] { "aaa", "bbb", "ccc" }, article.Tags);
            Assert.That(article.PostTime, Is.EqualTo(DateTime.Now).Within(TimeSpan.FromMinutes(1)));
            repository.Verify(x => x.SaveArticle(article));

            DateTime posted = DateTime.Now.AddDays(-3);
            // Id 5 marks an existing article, so Create leaves its PostTime alone.
            var existing = new Article { Id = 5, Title = "Title", Body = "Body", PostTime = posted };
            controller.Create(existing, "");
            Assert.AreEqual(posted, existing.PostTime);
            // An empty tag string splits into one empty entry, which is filtered out.
            Assert.IsEmpty(existing.Tags);
        }

        [Test]
        public void Categories_List_Shows_The_Children_Of_The_Parent()
        {
            var repository = new Mock<IArticlesRepository>();
            // Ids 1 and 3 are top level, and 2 is the child of 1.
            repository.Setup(x => x.Categories).Returns(new List<ArticleCategory>
                {
                    new ArticleCategory { Id = 1, ParentId = null },
                    new ArticleCategory { Id = 2, ParentId = 1 },
                    new ArticleCategory { Id = 3, ParentId = null }
                }.AsQueryable());
            var controller = new ArticleCategoriesController(repository.Object, null);

            Func<int, IEnumerable<int>> children = parentId =>
                ((IEnumerable<ArticleCategory>)((ViewResult)controller.List(parentId)).ViewData.Model).Select(x => x.Id);

            // Parent 0 stands for a null ParentId, and the result keeps the mock's order because
            // List only filters.
            Assert.AreEqual(new[] { 1, 3 }, children(0));
            Assert.AreEqual(new[] { 2 }, children(1));
        }

        [Test]
        public void Create_Category_Goes_To_The_List_Of_Its_Parent()
        {
            var repository = new Mock<IArticlesRepository>();
            var controller = new ArticleCategoriesController(repository.Object, null);
            var child = new ArticleCategory { Name = "Child", ParentId = 4 };
            var topLevel = new ArticleCategory { Name = "Top" };

            var childResult = (RedirectToRouteResult)controller.Create(child);
            var topLevelResult = (RedirectToRouteResult)controller.Create(topLevel);

            Assert.AreEqual("List", childResult.RouteValues["action"]);
            Assert.AreEqual(4, childResult.RouteValues["parentId"]);
            // A null ParentId becomes 0 in the route, the value List reads as the top level.
            Assert.AreEqual(0, topLevelResult.RouteValues["parentId"]);
            repository.Verify(x => x.SaveCategory(child));
            repository.Verify(x => x.SaveCategory(topLevel));
        }

        [Test]
        public void Post_Question_Saves_It_And_Goes_To_Its_Page()
        {
            var repository = new Mock<IQARepository>();
            // The callback plays the repository's part of writing the new Id onto the question,
            // which the redirect must carry.
            repository.Setup(x => x.SaveQuestion(It.IsAny<Question>())).Callback<Question>(x => x.Id = 7);
            var controller = new QAController(repository.Object, null, null, null);
            var question = new Question { Title = "Title", Body = "Body" };

            var result = (RedirectToRouteResult)controller.PostQuestion(question);

            Assert.AreEqual("Question", result.RouteValues["action"]);
            Assert.AreEqual(7, result.RouteValues["id"]);
            Assert.That(question.PostTime, Is.EqualTo(DateTime.Now).Within(TimeSpan.FromMinutes(1)));
        }

        [Test]
        public void Question_Shows_Its_Answers_Oldest_First()
        {
            var repository = new Mock<IQARepository>();
            repository.Setup(x => x.Questions).Returns(new[] { new Question { Id = 1 }, new Question { Id = 2 } }.AsQueryable());
            // Question 1 has answer 1, posted now, and answer 3, posted a day ago; answer 2
            // belongs to question 2 and must be left out.
            repository.Setup(x => x.Answers).Returns(new[]
                {
                    new Answer { Id = 1, QuestionId = 1, PostTime = DateTime.Now },
                    new Answer { Id = 2, QuestionId = 2, PostTime = DateTime.Now.AddDays(-2) },
                    new Answer { Id = 3, QuestionId = 1, PostTime = DateTime.Now.AddDays(-1) }
                }.AsQueryable());
            var controller = new QAController(repository.Object, null, null, null);

            ViewResult result = (ViewResult)controller.Question(1);

            // Oldest first puts answer 3 before answer 1.
            Assert.AreEqual(new[] { 3, 1 }, ((IEnumerable<Answer>)result.ViewData["Answers"]).Select(x => x.Id));
        }

        [Test]
        public void Post_Answer_Saves_It_Or_Shows_The_Question_Again()
        {
            var repository = new Mock<IQARepository>();
            repository.Setup(x => x.Questions).Returns(new[] { new Question { Id = 3 } }.AsQueryable());
            var controller = new QAController(repository.Object, null, null, null);
            var answer = new Answer { QuestionId = 3, Body = "Body" };

            var result = (RedirectToRouteResult)controller.PostAnswer(answer);

            Assert.AreEqual("Question", result.RouteValues["action"]);
            Assert.AreEqual(3, result.RouteValues["id"]);
            repository.Verify(x => x.SaveAnswer(answer));

            // The error is added after the first post because ModelState lives on the controller,
            // so adding it earlier would block the valid answer too.
            controller.ModelState.AddModelError("Body", "The Body field is required.");
            var failed = (ViewResult)controller.PostAnswer(new Answer { QuestionId = 3 });
            Assert.AreEqual("Question", failed.ViewName);
            // On failure, the question page is rendered again with question 3 as its model instead
            // of redirecting.
            Assert.AreEqual(3, ((Question)failed.ViewData.Model).Id);
            // Once in all, from the first post only: the invalid answer is never saved.
            repository.Verify(x => x.SaveAnswer(It.IsAny<Answer>()), Times.Once());
        }
    }
}
