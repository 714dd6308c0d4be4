namespace DomainModel.Abstract
{
    /// <summary>
    /// The controllers take this repository, but no action uses it yet, so it has no members.
    /// </summary>
    public interface IAuthoritiesRepository
    {
    }
}
