/*
 * An article with a title, body, poster, post time, an optional category and tag names; Title and
 * Body are required.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace DomainModel.Entities
{
    public class Article
    {
        public Article()
        {
            // Tags starts empty so that collection initializers such as Tags = { "aaa" } can add
            // to it.
            Tags = new List<string>();
        }

        public int Id { get; set; }

        [Required]
        public string Title { get; set; }

        [Required]
        public string Body { get; set; }

        public string PostUserName { get; set; }
        public DateTime PostTime { get; set; }
        public ArticleCategory Category { get; set; }
        public IList<string> Tags { get; set; }
    }
}
