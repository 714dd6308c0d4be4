/*
 * Stores articles with their categories and tags, categories, questions and answers in one SQLite
 * database through Dapper. Each public member other than the constructor opens its own connection
 * with Open and disposes it before returning, so calls share nothing but the connection string.
 * Reads load whole tables into lists and return them as in-memory queryables, so callers' Where
 * and OrderBy run on objects after the connection is closed. Saves go through Save, which inserts
 * or updates depending on whether the Id is 0 and writes the new Id back onto the entity.
 */
using System.Data;
using System.Linq;
using Dapper;
using DomainModel.Abstract;
using DomainModel.Entities;
using Mono.Data.Sqlite;

namespace DomainModel.Concrete
{
    /// <summary>
    /// Articles, categories, questions and answers in one SQLite database.
    /// </summary>
    public class SqliteRepository : IArticlesRepository, IQARepository, IAuthoritiesRepository
    {
        private readonly string _connectionString;

        public SqliteRepository(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// Runs the schema's statements, which create the tables that do not exist yet.
        /// </summary>
        public void CreateTables(string schema)
        {
            using (IDbConnection connection = Open())
                connection.Execute(schema);
        }

        public IQueryable<Article> Articles
        {
            get
            {
                using (IDbConnection connection = Open())
                {
                    // Tags are read first and grouped by article. ORDER BY Id keeps each article's
                    // tags in the order they were inserted, which is the order of the list that
                    // was saved.
                    ILookup<long, string> tags = connection.Query<(long ArticleId, string Name)>("SELECT ArticleId, Name FROM ArticleTags ORDER BY Id")
                        .ToLookup(x => x.ArticleId, x => x.Name);
                    // Dapper splits each row into an Article and an ArticleCategory at the second
                    // Id column, its default split column. The LEFT JOIN keeps articles without a
                    // category, and for those the category comes back null, as the repository test
                    // checks.
                    return connection.Query<Article, ArticleCategory, Article>(
                        "SELECT a.Id, a.Title, a.Body, a.PostUserName, a.PostTime, c.Id, c.Name, c.ParentId " +
                        "FROM Articles a LEFT JOIN ArticleCategories c ON c.Id = a.CategoryId",
                        (article, category) =>
                        {
                            article.Category = category;
                            // A lookup gives an empty sequence for a missing key, so an article
                            // without tags gets an empty list.
                            article.Tags = tags[article.Id].ToList();
                            return article;
                        }).ToList().AsQueryable();
                }
            }
        }

        public IQueryable<ArticleCategory> Categories
        {
            get { return Query<ArticleCategory>("SELECT Id, Name, ParentId FROM ArticleCategories ORDER BY Name"); }
        }

        public IQueryable<Question> Questions
        {
            get { return Query<Question>("SELECT Id, Title, Body, PostUserName, PostTime FROM Questions"); }
        }

        public IQueryable<Answer> Answers
        {
            get { return Query<Answer>("SELECT Id, QuestionId, Body, PostUserName, PostTime FROM Answers"); }
        }

        /// <summary>
        /// The post time of an existing article stays as it is.
        /// </summary>
        public void SaveArticle(Article article)
        {
            // The article row and its tag rows are written in one transaction, so if a step throws
            // before Commit, disposing the uncommitted transaction rolls the whole save back.
            using (IDbConnection connection = Open())
            using (IDbTransaction transaction = connection.BeginTransaction())
            {
                var values = new
                    {
                        article.Id, article.Title, article.Body, article.PostUserName, article.PostTime,
                        CategoryId = article.Category == null ? (int?)null : article.Category.Id
                    };
                // The update statement leaves PostTime out, which is how an existing article keeps
                // its stored time.
                article.Id = Save(connection, transaction, article.Id, values,
                    "INSERT INTO Articles (Title, Body, PostUserName, PostTime, CategoryId) VALUES (@Title, @Body, @PostUserName, @PostTime, @CategoryId)",
                    "UPDATE Articles SET Title = @Title, Body = @Body, PostUserName = @PostUserName, CategoryId = @CategoryId WHERE Id = @Id");
                // Tags are replaced wholesale. This runs after Save, so a new article already has
                // its Id here.
                connection.Execute("DELETE FROM ArticleTags WHERE ArticleId = @Id", new { article.Id }, transaction);
                // Dapper runs the insert once per element of the sequence, so an empty tag list
                // inserts nothing.
                connection.Execute("INSERT INTO ArticleTags (ArticleId, Name) VALUES (@ArticleId, @Name)",
                    article.Tags.Select(x => new { ArticleId = article.Id, Name = x }), transaction);
                transaction.Commit();
            }
        }

        public void SaveCategory(ArticleCategory category)
        {
            using (IDbConnection connection = Open())
                category.Id = Save(connection, null, category.Id, category,
                    "INSERT INTO ArticleCategories (Name, ParentId) VALUES (@Name, @ParentId)",
                    "UPDATE ArticleCategories SET Name = @Name, ParentId = @ParentId WHERE Id = @Id");
        }

        /// <summary>
        /// The post time of an existing question stays as it is.
        /// </summary>
        public void SaveQuestion(Question question)
        {
            using (IDbConnection connection = Open())
                question.Id = Save(connection, null, question.Id, question,
                    "INSERT INTO Questions (Title, Body, PostUserName, PostTime) VALUES (@Title, @Body, @PostUserName, @PostTime)",
                    "UPDATE Questions SET Title = @Title, Body = @Body, PostUserName = @PostUserName WHERE Id = @Id");
        }

        /// <summary>
        /// The question and post time of an existing answer stay as they are.
        /// </summary>
        public void SaveAnswer(Answer answer)
        {
            using (IDbConnection connection = Open())
                answer.Id = Save(connection, null, answer.Id, answer,
                    "INSERT INTO Answers (QuestionId, Body, PostUserName, PostTime) VALUES (@QuestionId, @Body, @PostUserName, @PostTime)",
                    "UPDATE Answers SET Body = @Body, PostUserName = @PostUserName WHERE Id = @Id");
        }

        /// <summary>
        /// Inserts when id is 0 and returns the new Id, else updates and returns id.
        /// </summary>
        private static int Save(IDbConnection connection, IDbTransaction transaction, int id, object values, string insertSql, string updateSql)
        {
            if (id != 0)
            {
                connection.Execute(updateSql, values, transaction);
                return id;
            }
            // last_insert_rowid reports the last insert on its connection, so it is read in the
            // same command right after the insert; ExecuteScalar<int> converts it to int.
            return connection.ExecuteScalar<int>(insertSql + "; SELECT last_insert_rowid()", values, transaction);
        }

        private IQueryable<T> Query<T>(string sql)
        {
            // ToList runs the query before the using block disposes the connection.
            using (IDbConnection connection = Open())
                return connection.Query<T>(sql).ToList().AsQueryable();
        }

        private IDbConnection Open()
        {
            var connection = new SqliteConnection(_connectionString);
            connection.Open();
            return connection;
        }
    }
}
