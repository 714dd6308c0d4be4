using System.Linq;
using DomainModel.Entities;

namespace DomainModel.Abstract
{
    public interface IQARepository
    {
        IQueryable<Question> Questions { get; }
        IQueryable<Answer> Answers { get; }

        /// <summary>
        /// Inserts the question when its Id is 0 (and sets the new Id), else updates it.
        /// </summary>
        void SaveQuestion(Question question);

        /// <summary>
        /// Inserts the answer when its Id is 0 (and sets the new Id), else updates it.
        /// </summary>
        void SaveAnswer(Answer answer);
    }
}
