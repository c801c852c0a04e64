/*
 * Location entry that adds a TFS Guid to the base location. Guid.Empty marks the all-projects
 * root; otherwise it holds a team id.
 */
using System;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.TeamFoundation {
    public class TfsIntegrationLocation : IntegrationLocation {
        private Guid id;

        public TfsIntegrationLocation(TfsIntegrationLocation parentLocation, Guid id, string name)
            : base(parentLocation, name) {
            Id = id;
        }

        public Guid Id {
            get { return id; }
            private set { id = value; }
        }
    }
}
