namespace DM.Upload.Module.Repositories
{
    using DM.API;
    using DM.Upload.Module.Repositories.Model;

    public interface IServerFacadeFactory
    {
        /// <summary>
        /// The document definition cache is passed in so definitions can be shared.
        /// </summary>
        IServerFacade Build(IRestClientFacade restClient, Cache<string, DocumentDefinition> documentDefinitionCache);
    }
}
