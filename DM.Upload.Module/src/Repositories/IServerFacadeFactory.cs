namespace DM.Upload.Module.Repositories
{
    using DM.API;
    using DM.API.Model;
    using DM.Upload.Module.Repositories.Model;

    public interface IServerFacadeFactory
    {
        /// <summary>
        /// The document definition cache is passed in so definitions can be shared; without one the
        /// facade keeps a cache of its own.
        /// </summary>
        IServerFacade Build(IRestClientFacade restClient, Cache<string, DocumentDefinition> documentDefinitionCache = null);
    }
}
