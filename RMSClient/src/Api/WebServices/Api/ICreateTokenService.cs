/*
 * Fluent token builder: each setter returns the builder, so the name, user ids, roles and access
 * codes can be chained before CreateToken returns the token string.
 */
namespace RMSClient.Api.WebServices.Api {
    public interface ICreateTokenService {
        ICreateTokenService Name(string name);

        ICreateTokenService EffectiveUserId(string effectiveUserId);

        ICreateTokenService RealUserId(string realUserId);

        ICreateTokenService Role(string role);

        ICreateTokenService AccessCode(string accessCode);

        ICreateTokenService AccessCodeGrant(string accessCodeGrant);

        string CreateToken();
    }
}
