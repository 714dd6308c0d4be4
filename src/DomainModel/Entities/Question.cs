/*
 * A question with a required title and body, who posted it and when; answers point to it by its
 * Id.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DomainModel.Entities
{
    public class Question
    {
        public int Id { get; set; }

        [Required]
        public string Title { get; set; }

        [Required]
        public string Body { get; set; }

        public string PostUserName { get; set; }
        public DateTime PostTime { get; set; }
    }
}
