/*
 * Fluent contract that queues create, update, move, screen, unscreen and delete actions and then
 * sends them with Push. Create and Update return a variant whose Set adds field values.
 */
using RMSClient.Api.RMS.Classes;

namespace RMSClient.Api.WebServices.Api {
    public interface IPushService {
        IPushServiceCreateUpdate Create(ObjectId id, string type);

        IPushServiceCreateUpdate Update(ObjectId id, string type);

        IPushService Move(ObjectId id, string type, string reference, long from, long to);

        IPushService Screen(ObjectId id, string type, string code);

        IPushService Unscreen(ObjectId id, string type);

        IPushService Delete(ObjectId id, string type);

        void Push();
    }

    public interface IPushServiceCreateUpdate : IPushService {
        IPushServiceCreateUpdate Set(string field, object value);
    }
}
