/*
 * Queues create, update, move, screen, unscreen and delete actions into one Push batch and sends
 * the whole batch in a single POST to the push endpoint. Set adds a field to whichever action was
 * queued last, so it must follow a Create or Update. The ObjectIds given to Create are remembered,
 * and after the call the server's id mapping is written back into those same instances. The batch
 * is then cleared for reuse.
 */
using CommonClient;
using CommonClient.ResponseHandlers.Handlers;
using CommonClient.ResponseHandlers.ResponseClasses;
using RMSClient.Api;
using RMSClient.Api.RMS.Classes;
using RMSClient.Api.WebServices.Api;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RMSClient.Client.Http.Services
{
    public class PushServiceHttp : HttpServiceRMS, IPushServiceCreateUpdate, IPushService
    {
        private const string ACTION = "dots/v1/push";

        /// <summary>
        /// Batch being built; replaced by a fresh one after each send.
        /// </summary>
        private Push push;
        /// <summary>
        /// Holds the caller's own ObjectId instances, so callers keeping a reference see the server
        /// id once PushHttp updates them in place.
        /// </summary>
        private Dictionary<string, ObjectId> objectIds;
        public PushServiceHttp(HttpClientRMS client) : base(client)
        {
            this.push = new Push();
            this.objectIds = new Dictionary<string, ObjectId>();
        }

        /// <summary>
        /// Each action gets its own single-entry dictionary, so queue order is kept and the same
        /// action name can appear many times.
        /// </summary>
        private void AddAction(string actionType, Push.PushAction pushAction)
        {
            Dictionary<string, Push.PushAction> actions = new Dictionary<string, Push.PushAction>() {
                { actionType, pushAction }
            };

            this.push.Actions.AddLast(actions);
        }

        /*
         * Create
         */
        public IPushServiceCreateUpdate Create(ObjectId id, String type)
        {
            AddAction("create", new Push.PushAction().SetId(id.Value).SetType(type));
            // Keyed by the id's current value as text (a temporary id or the server's id), so
            // creating two records with the same id throws on the duplicate key.
            this.objectIds.Add(id.ToString(), id);

            return this;
        }
        /*
         * Update
         */
        public IPushServiceCreateUpdate Update(ObjectId id, String type)
        {
            AddAction("update", new Push.PushAction().SetId(id.Value).SetType(type));

            return this;
        }
        public IPushServiceCreateUpdate Set(string field, object value)
        {
            // An ObjectId is reduced to its current Value here, so a record created earlier in the
            // batch is referenced by its temporary id.
            switch (value)
            {
                case ObjectId _:
                    value = ((ObjectId)value).Value;
                    break;
            }

            // Set needs a queued action; on an empty batch Last is null and this line throws.
            Dictionary<string, Push.PushAction> actions = this.push.Actions.Last.Value;
            string key = actions.Keys.Last();
            Push.PushAction pushAction = actions[key];

            // Fields is created on the first Set for an action.
            if(pushAction.Fields == null)
            {
                pushAction.SetFields(new Dictionary<string, object>());
            }

            // Dictionary.Add throws if the same field is set twice on one action.
            pushAction.Fields.Add(field, value);

            return this;
        }

        /*
         * Move
         */
        public IPushService Move(ObjectId id, string type, string reference, long from, long to)
        {
            AddAction("move", new Push.PushAction().SetId(id.Value).SetType(type).SetReference(reference).SetFrom(from).SetTo(to));

            return this;
        }

        /*
         * Screen
         */
        public IPushService Screen(ObjectId id, string type, string code)
        {
            AddAction("screen", new Push.PushAction().SetId(id.Value).SetType(type).SetCode(code));

            return this;
        }

        /*
         * Unscreen
         */
        public IPushService Unscreen(ObjectId id, string type)
        {
            AddAction("unscreen", new Push.PushAction().SetId(id.Value).SetType(type));

            return this;
        }

        /*
         * Delete
         */
        public IPushService Delete(ObjectId id, string type)
        {
            AddAction("delete", new Push.PushAction().SetId(id.Value).SetType(type));

            return this;
        }

        /*
         * Push
         */
        public void Push()
        {
            // The response from PushHttp is dropped here.
            this.PushHttp();
        }

        public ClassResponse<Created> PushHttp()
        {
            ClassResponse<Created> created = Call<ClassResponse<Created>>(GetClient().ServerAddress, ACTION, HttpMethod.POST, this.push, new ClassResponseHandler<Created>(GetClient().MapperSettings));

            // Mapped keys are matched against the text of the Create ids, and keys with no match
            // are skipped. Example: an id whose text is "-1", mapped to 42, gets Value 42.
            foreach(KeyValuePair<string, long> kv in created.Class.Mapped)
            {
                if (this.objectIds.ContainsKey(kv.Key))
                {
                    this.objectIds[kv.Key].Value = created.Class.Mapped[kv.Key];
                }
            }

            // Reached only when Call returns, so a thrown call leaves the batch queued.
            Reset();

            return created;
        }
        protected void Reset()
        {
            this.push = new Push();
            this.objectIds.Clear();
        }
    }
}
