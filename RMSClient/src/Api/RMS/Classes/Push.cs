/*
 * Request body that carries a batch of actions for a push. Actions is a linked list of
 * dictionaries from string to PushAction. Each PushAction is filled by chained setters that store
 * their argument and return the same instance. The properties have private setters, so these chain
 * methods are the only way to fill them from outside.
 */
using System;
using System.Collections.Generic;

using CommonClient;

namespace RMSClient.Api.RMS.Classes
{
    public class Push : IHttpBody
    {
        public class PushAction
        {
            /// <summary>
            /// Id, From and To are typed object, so they can hold a long or a string alike.
            /// </summary>
            public object Id { get; private set; }

            public string Type { get; private set; }

            public Dictionary<String, object> Fields { get; private set; }

            public string Reference { get; private set; }

            public object From { get; private set; }

            public object To { get; private set; }

            public string Code { get; private set; }

            /// <summary>
            /// Returns this so calls chain; for example, new PushAction().SetId(id).SetType(t) sets
            /// both values on one instance.
            /// </summary>
            public PushAction SetId(object id)
            {
                this.Id = id;
                return this;
            }

            public PushAction SetType(string type)
            {
                this.Type = type;
                return this;
            }

            public PushAction SetFields(Dictionary<String, object> fields)
            {
                this.Fields = fields;
                return this;
            }

            public PushAction SetReference(string reference)
            {
                this.Reference = reference;
                return this;
            }

            public PushAction SetFrom(object from)
            {
                this.From = from;
                return this;
            }

            public PushAction SetTo(object to)
            {
                this.To = to;
                return this;
            }

            public PushAction SetCode(string code)
            {
                this.Code = code;
                return this;
            }
        }

        /// <summary>
        /// Starts empty, so the first action dictionary can be appended without creating the list.
        /// </summary>
        private LinkedList<Dictionary<string, PushAction>> actions = new LinkedList<Dictionary<string, PushAction>>();

        public LinkedList<Dictionary<string, PushAction>> Actions
        {
            get { return actions; }
            set { this.actions = value; }
        }
    }
}
