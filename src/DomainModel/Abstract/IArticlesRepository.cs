using System.Linq;
using DomainModel.Entities;

namespace DomainModel.Abstract
{
    public interface IArticlesRepository
    {
        /// <summary>
        /// Every article, each with its Category and Tags filled in.
        /// </summary>
        IQueryable<Article> Articles { get; }
        IQueryable<ArticleCategory> Categories { get; }

        /// <summary>
        /// Inserts the article when its Id is 0 (and sets the new Id), else updates it.
        /// </summary>
        void SaveArticle(Article article);

        /// <summary>
        /// Inserts the category when its Id is 0 (and sets the new Id), else updates it.
        /// </summary>
        void SaveCategory(ArticleCategory category);
    }
}
