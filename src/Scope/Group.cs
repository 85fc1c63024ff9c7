/*
 * Holds the channels of one step group and how the group is shown in device and standalone modes.
 * AddChannel first drops null entries, then merges a channel into any existing one for the same
 * game object instead of adding a duplicate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scope.Publishing;
using UnityEngine;

namespace Scope
{
	[Serializable]
	public class Group
	{
		[WorkLinkPublish] [SerializeField] GroupMetaData meta = new GroupMetaData();
		[WorkLinkPublish] [SerializeField] List<Channel> channels = new List<Channel>();
		[WorkLinkPublish] [SerializeField] ShowMode device;
		[WorkLinkPublish] [SerializeField] ShowMode standalone;

		public GroupMetaData Meta
		{
			get
			{
				// A null meta is replaced on read, so callers never receive null.
				if(meta == null)
				{
					meta = new GroupMetaData();
				}

				return meta;
			}
		}

		public ShowMode VisibilityFor(Modality mode)
		{
			if(mode == Modality.Device)
			{
				return Device;
			}

			return Standalone;
		}

		public ShowMode Device
		{
			get { return device; }
			set { device = value; }
		}

		public ShowMode Standalone
		{
			get { return standalone; }
			set { standalone = value; }
		}

		public static Group Create()
		{
			return new Group
			{
				Meta = { Invisible = false }
			};
		}

		public ReadOnlyCollection<Channel> Channels
		{
			get { return channels.AsReadOnly(); }
		}

		public void AddChannel(Channel channel)
		{
			// Null entries are removed first because the lookup below reads each entry's
			// gameObject.
			channels.RemoveAll((item) => item == null);

			if(channels.ToDictionary(c => c.gameObject).TryGetValue(channel.gameObject, out var existingChannel))
			{
				existingChannel.MergeIn(channel);
			}
			else
			{
				channels.Add(channel);
			}
		}
	}
}
