/*
 * Lists articles a page at a time, sorted by title or post time, and creates or updates them from
 * a form. Index is the first page, newest first. The edit form is filled from an existing article
 * or left empty, and the post turns the comma-separated tag text into a list before saving and
 * returning to Index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using DomainModel.Abstract;
using DomainModel.Entities;

namespace WebUI.Controllers
{
    public class ArticlesController : Controller
    {
        private const int PageSize = 3;

        private readonly IArticlesRepository _articlesRepository;

        /// <summary>
        /// No action uses the questions or the authorities yet.
        /// </summary>
        public ArticlesController(IArticlesRepository articlesRepository, IQARepository qaRepository, IAuthoritiesRepository authoritiesRepository)
        {
            _articlesRepository = articlesRepository;
        }

        public ViewResult Index()
        {
            return List(1, "PostTime", "Descending");
        }

        /// <param name="sortBy">"Title" or "PostTime".</param>
        /// <param name="sortDirection">"Ascending" or "Descending".</param>
        public ViewResult List(int page, string sortBy, string sortDirection)
        {
            IQueryable<Article> articles = _articlesRepository.Articles;
            bool descending = sortDirection == "Descending";
            // Any sortBy other than "Title" sorts by PostTime, and any direction other than
            // "Descending" sorts ascending.
            if (sortBy == "Title")
                articles = descending ? articles.OrderByDescending(x => x.Title) : articles.OrderBy(x => x.Title);
            else
                articles = descending ? articles.OrderByDescending(x => x.PostTime) : articles.OrderBy(x => x.PostTime);

            // Counted after sorting but before paging; with PageSize 3, four articles give
            // Ceiling(4 / 3.0) = 2 pages, and no articles give 0.
            ViewData["TotalPages"] = (int)Math.Ceiling(articles.Count() / (double)PageSize);
            ViewData["CurrentPage"] = page;
            ViewData["SortBy"] = sortBy;
            ViewData["SortDirection"] = sortDirection;
            // Page 2 skips (2 - 1) * 3 = 3 articles and takes up to 3.
            IList<Article> model = articles.Skip((page - 1) * PageSize).Take(PageSize).ToList();
            return View("List", model);
        }

        [HttpGet]
        public ActionResult Create(int id)
        {
            Article article = _articlesRepository.Articles.FirstOrDefault(x => x.Id == id);
            if (article == null)
                return RedirectToAction("Edit");

            // The tags are joined back into one comma-separated string, the format the post action
            // splits.
            ViewData["tags"] = string.Join(",", article.Tags);
            return EditView(article);
        }

        [HttpGet]
        public ViewResult Edit()
        {
            return EditView(null);
        }

        /// <param name="tags">The article's tags, separated by commas.</param>
        [HttpPost]
        public ActionResult Create(Article article, string tags)
        {
            // The category drop-down posts only the category's Id, never its name.
            ModelState.Remove("Category.Name");
            if (!ModelState.IsValid)
                return EditView(article);

            // Only a new article gets the current time; the repository's update ignores PostTime
            // anyway.
            if (article.Id == 0)
                article.PostTime = DateTime.Now;
            // Example: " aaa, bbb,,ccc" becomes aaa, bbb, ccc, and a null or empty string gives no
            // tags.
            article.Tags = (tags ?? "").Split(',').Select(x => x.Trim()).Where(x => x != "").ToList();
            _articlesRepository.SaveArticle(article);
            return RedirectToAction("Index");
        }

        private ViewResult EditView(Article article)
        {
            ViewData["Categories"] = _articlesRepository.Categories.ToList();
            return View("Edit", article);
        }
    }
}
