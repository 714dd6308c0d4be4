using System.ComponentModel.DataAnnotations;

namespace DomainModel.Entities
{
    public class ArticleCategory
    {
        public int Id { get; set; }

        [Required]
        public string Name { get; set; }

        /// <summary>
        /// Null for a top-level category.
        /// </summary>
        public int? ParentId { get; set; }
    }
}
