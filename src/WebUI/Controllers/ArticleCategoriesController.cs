/*
 * Lists article categories one level at a time and creates or edits them. List shows the children
 * of one parent, with 0 standing for the top level. The edit form gets every category in ViewData
 * for choosing a parent, and a valid post saves through the repository and returns to the list of
 * the saved category's parent.
 */
using System.Linq;
using System.Web.Mvc;
using DomainModel.Abstract;
using DomainModel.Entities;

namespace WebUI.Controllers
{
    public class ArticleCategoriesController : Controller
    {
        private readonly IArticlesRepository _articlesRepository;

        /// <summary>
        /// No action uses the authorities yet.
        /// </summary>
        public ArticleCategoriesController(IArticlesRepository articlesRepository, IAuthoritiesRepository authoritiesRepository)
        {
            _articlesRepository = articlesRepository;
        }

        /// <param name="parentId">0 for the top-level categories.</param>
        public ActionResult List(int parentId)
        {
            // Maps 0 to null so that top-level categories, whose ParentId is null, match.
            int? parent = parentId == 0 ? (int?)null : parentId;
            ViewData["ParentId"] = parentId;
            return View(_articlesRepository.Categories.Where(x => x.ParentId == parent).ToList());
        }

        [HttpGet]
        public ActionResult Create(int id)
        {
            ArticleCategory category = _articlesRepository.Categories.FirstOrDefault(x => x.Id == id);
            // An unknown id, including 0, falls back to the empty form.
            if (category == null)
                return RedirectToAction("Edit");
            return EditView(category);
        }

        [HttpGet]
        public ViewResult Edit()
        {
            return EditView(null);
        }

        [HttpPost]
        public ActionResult Create(ArticleCategory category)
        {
            if (!ModelState.IsValid)
                return EditView(category);

            _articlesRepository.SaveCategory(category);
            // Example: ParentId 4 redirects to List with parentId 4, and a null ParentId redirects
            // with 0.
            return RedirectToAction("List", new { parentId = category.ParentId ?? 0 });
        }

        private ViewResult EditView(ArticleCategory category)
        {
            ViewData["Categories"] = _articlesRepository.Categories.ToList();
            return View("Edit", category);
        }
    }
}
