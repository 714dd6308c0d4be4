/*
 * Unit tests that call QAController actions directly over a Moq repository seeded with four
 * questions and four answers. SetUp rebuilds both sets before each test. Each test builds its own
 * controller with the mock and nulls for its other dependencies, then checks the view name and
 * model returned by the question list, the question form, a failed question post and a
 * single-question lookup.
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
    public class QAControllerTests
    {
        /// <summary>
        /// Rebuilt in SetUp, so every test starts from the same seeded questions and answers.
        /// </summary>
        private Mock<IQARepository> _mockQARepository;

        [SetUp]
        public void SetUp()
        {
            
            // NUnit runs this before each test, so the PostTime values are set relative to the
            // current clock each time.
            _mockQARepository = new Mock<IQARepository>();
            // Questions 1 to 4 were posted 4 to 1 days ago, so Id 4 is the newest, which is the
            // opposite of the order used in the articles tests.
            _mockQARepository.Setup(x => x.Questions).Returns(new List<Question>
                                                         {
                                                             new Question()
                                                                 {
                                                                     Id = 1,
                                                                     Title = "Title1",
                                                                     Body = "Body1",
                                                                     PostUserName = "User1",
                                                                     PostTime = System.DateTime.Now.AddDays(-4)
                                                                 },
                                                             new Question()
                                                                 {
                                                                     Id = 2,
                                                                     Title = "Title2",
                                                                     Body = "Body2",
                                                                     PostUserName = "User2",
                                                                     PostTime = System.DateTime.Now.AddDays(-3)
                                                                 },
                                                             new Question()
                                                                 {
                                                                     Id = 3,
                                                                     Title = "Title3",
                                                                     Body = "Body3",
                                                                     PostUserName = "User3",
                                                                     PostTime = System.DateTime.Now.AddDays(-2)
                                                                 },
                                                             new Question()
                                                                 {
                                                                     Id = 4,
                                                                     Title = "Title4",
                                                                     Body = "Body4",
                                                                     PostUserName = "User4",
                                                                     PostTime = System.DateTime.Now.AddDays(-1)
                                                                 }
                                                         }.AsQueryable());

            // Each answer points to the question with the same Id, one answer per question. Answer
            // ages run the other way, with answer 1 the newest.
            _mockQARepository.Setup(x => x.Answers).Returns(new List<Answer>
                                   {
                                       new Answer()
                                           {
                                               Id = 1,
                                               QuestionId = 1,
                                               Body = "Body1",
                                               PostUserName = "User1",
                                               PostTime = System.DateTime.Now.AddDays(-1)
                                           },
                                       new Answer()
                                           {
                                               Id = 2,
                                               QuestionId = 2,
                                               Body = "Body2",
                                               PostUserName = "User2",
                                               PostTime = System.DateTime.Now.AddDays(-2)
                                           },
                                       new Answer()
                                           {
                                               Id = 3,
                                               QuestionId = 3,
                                               Body = "Body3",
                                               PostUserName = "User3",
                                               PostTime = System.DateTime.Now.AddDays(-3)
                                           },
                                       new Answer()
                                           {
                                               Id = 4,
                                               QuestionId = 4,
                                               Body = "Body4",
                                               PostUserName = "User4",
                                               PostTime = System.DateTime.Now.AddDays(-4)
                                           }
                                   }.AsQueryable());
        }

        [Test]
        public void Questions_List()
        {
            // The three nulls fill the controller's other dependencies. The actions tested here
            // must not use them, or the call throws a NullReferenceException.
            QAController controller = new QAController(_mockQARepository.Object, null, null, null);
            
            // Act
            ViewResult result = (ViewResult)controller.Index();

            //Assert
            Assert.AreEqual("Index", result.ViewName);
            // The cast expects the model to be an IEnumerable<Question>. An absent model would
            // make Count() throw.
            IEnumerable<Question> questions = (IEnumerable<Question>)result.ViewData.Model;
            // All 4 seeded questions are expected on the index view, so no paging or filter
            // removes any of them.
            Assert.AreEqual(4, questions.Count());
            // Question 4 is the newest and also has the highest Id and title, so this first-item
            // check passes for a newest-first, Id-descending or title-descending order.
            Assert.AreEqual("Title4", questions.First().Title);
        }
        
        [Test]
        public void Create_Question()
        {
            // Arrange
            QAController controller = new QAController(_mockQARepository.Object, null, null, null);
            
            // Act
            ViewResult result = (ViewResult)controller.PostQuestion();

            //Assert
            Assert.AreEqual("CreateQuestion", result.ViewName);
        }
        
        [Test]
        public void Create_Question_Failed()
        {
            // Arrange
            QAController controller = new QAController(_mockQARepository.Object, null, null, null);
            // The action is called directly, without model binding, so an error is added by hand
            // to make ModelState invalid.
            controller.ModelState.AddModelError("SomeProperty", "SomeError");
            
            // Act
            ViewResult result = (ViewResult)controller.PostQuestion(new Question());

            //Assert
            Assert.AreEqual(false, controller.ModelState.IsValid);
            // On an invalid post, the action should show the CreateQuestion view again with its
            // errors, not save the question or redirect.
            Assert.AreEqual("CreateQuestion", result.ViewName);
        }
        
        /// <summary>
        /// Question(2) should find the question with Id 2 among the seeded questions and pass it to
        /// the view as the model; its title Title2 confirms which one was chosen.
        /// </summary>
        [Test]
        public void Get_A_Question()
        {
            // Arrange
            QAController controller = new QAController(_mockQARepository.Object, null, null, null);

            // Act
            ViewResult result = (ViewResult)controller.Question(2);

            //Assert

            Assert.AreEqual("Title2", ((Question)result.ViewData.Model).Title);

        }
    }
}
