/*
 * Lists questions newest first, shows one question with its answers, and takes posted questions
 * and answers. Each valid post stamps the current time, saves through the repository and redirects
 * to the question's page. For a new question, the id in that redirect comes from the Id the save
 * writes back.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using DomainModel.Abstract;
using DomainModel.Entities;

namespace WebUI.Controllers
{
    public class QAController : Controller
    {
        private readonly IQARepository _qaRepository;

        /// <summary>
        /// No action uses the articles or the authorities yet.
        /// </summary>
        public QAController(IQARepository qaRepository, IArticlesRepository articlesRepository, IAuthoritiesRepository authoritiesRepository, IAuthoritiesRepository moderatorsRepository)
        {
            _qaRepository = qaRepository;
        }

        public ActionResult Index()
        {
            return View("Index", _qaRepository.Questions.OrderByDescending(x => x.PostTime).ToList());
        }

        [HttpGet]
        public ActionResult PostQuestion()
        {
            return View("CreateQuestion");
        }

        [HttpPost]
        public ActionResult PostQuestion(Question question)
        {
            if (!ModelState.IsValid)
                return View("CreateQuestion", question);

            question.PostTime = DateTime.Now;
            _qaRepository.SaveQuestion(question);
            return RedirectToAction("Question", new { id = question.Id });
        }

        /// <summary>
        /// The question, with its answers oldest first in ViewData["Answers"].
        /// </summary>
        public ActionResult Question(int id)
        {
            // Answers are filtered and sorted in memory, because the repository returns them as a
            // list.
            ViewData["Answers"] = _qaRepository.Answers.Where(x => x.QuestionId == id).OrderBy(x => x.PostTime).ToList();
            return View("Question", _qaRepository.Questions.FirstOrDefault(x => x.Id == id));
        }

        [HttpPost]
        public ActionResult PostAnswer(Answer answer)
        {
            if (!ModelState.IsValid)
                return Question(answer.QuestionId);

            answer.PostTime = DateTime.Now;
            _qaRepository.SaveAnswer(answer);
            return RedirectToAction("Question", new { id = answer.QuestionId });
        }
    }
}
