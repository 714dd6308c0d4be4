/*
 * Integration tests that run SqliteRepository against a real SQLite file. They check that saved
 * rows read back with their links, and that updates keep what the update statements leave out.
 * Each test gets a fresh temporary file with the schema applied in SetUp, and TearDown deletes it,
 * so the tests share no data.
 */
using System;
using System.IO;
using System.Linq;
using DomainModel.Concrete;
using DomainModel.Entities;
using NUnit.Framework;

namespace Tests
{
    /// <summary>
    /// The repository on a new SQLite file, with the schema that the site applies at start.
    /// </summary>
    [TestFixture]
    public class SqliteRepositoryTests
    {
        private string _file;
        private SqliteRepository _repository;

        [SetUp]
        public void SetUp()
        {
            // GetTempFileName creates an empty file, which SQLite opens as an empty database.
            _file = Path.GetTempFileName();
            _repository = new SqliteRepository("Data Source=" + _file);
            _repository.CreateTables(File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "Schema.sql")));
        }

        [TearDown]
        public void TearDown()
        {
            File.Delete(_file);
        }

        [Test]
        public void Article_Reads_Back_With_Category_And_Tags_And_Updates()
        {
            var category = new ArticleCategory { Name = "Category1" };
            // Saving the category first gives it the Id that the article's CategoryId needs.
            _repository.SaveCategory(category);
            var article = new Article { Title = "Title1", Body = "Body1", PostTime = DateTime.Now, Category = category, Tags = { "aaa", "bbb" } };
            _repository.SaveArticle(article);

            Article saved = _repository.Articles.Single();
            Assert.AreEqual(article.Id, saved.Id);
            Assert.AreEqual("Category1", saved.Category.Name);
            Assert.AreEqual(new[] { "aaa", "bbb" }, saved.Tags);

            // This update passes no PostTime and no Category: the post time must survive, while
            // the category link and the tags are replaced.
            _repository.SaveArticle(new Article { Id = article.Id, Title = "Title2", Body = "Body2", Tags = { "ccc" } });

            saved = _repository.Articles.Single();
            Assert.AreEqual("Title2", saved.Title);
            Assert.IsNull(saved.Category);
            Assert.AreEqual(new[] { "ccc" }, saved.Tags);
            Assert.AreEqual(article.PostTime, saved.PostTime);
        }

        [Test]
        public void Answer_Reads_Back_Under_Its_Question()
        {
            var question = new Question { Title = "Title1", Body = "Body1", PostTime = DateTime.Now };
            _repository.SaveQuestion(question);
            // The answer uses the Id that SaveQuestion wrote back onto the question.
            _repository.SaveAnswer(new Answer { QuestionId = question.Id, Body = "Answer1", PostTime = DateTime.Now });

            Assert.AreEqual("Title1", _repository.Questions.Single(x => x.Id == question.Id).Title);
            Assert.AreEqual("Answer1", _repository.Answers.Single(x => x.QuestionId == question.Id).Body);
        }
    }
}
