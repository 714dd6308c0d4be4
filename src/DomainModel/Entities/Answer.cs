/*
 * An answer to one question, linked by QuestionId; only Body is required when the model is
 * validated.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DomainModel.Entities
{
    public class Answer
    {
        public int Id { get; set; }
        public int QuestionId { get; set; }

        [Required]
        public string Body { get; set; }

        public string PostUserName { get; set; }
        public DateTime PostTime { get; set; }
    }
}
