/*
 * Event arguments for a change in the attachment set, carrying the whole sequence, and for the
 * launch of one attachment, carrying that attachment.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Scope.Core 
{
	public class ScenarioAttachmentsChangedEventArgs : EventArgs 
	{
	    public IEnumerable<ScenarioAttachment> Attachments { get; }
	    
	    /// <summary>
	    /// Calls Any() on every read, so a lazy sequence is enumerated again each time; a null
	    /// sequence throws here.
	    /// </summary>
	    public bool HasAttachments => Attachments.Any();

		public ScenarioAttachmentsChangedEventArgs (IEnumerable<ScenarioAttachment> attachments)
		{
            Attachments = attachments;
		}
	}

    public class ScenarioAttachmentLaunchedEventArgs : EventArgs
    {
        public ScenarioAttachment Attachment { get; }

        public ScenarioAttachmentLaunchedEventArgs(ScenarioAttachment attachment)
        {
            Attachment = attachment;
        }
    }
}
