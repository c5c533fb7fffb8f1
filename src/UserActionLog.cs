using System.Collections.Generic;

/// <summary>
/// What the player did that the server logs. For the event list: each visit is a status saying how
/// the list was reached (referer) and, once a location is picked, which one (detail). The list visit is
/// sent once; the detail is sent after it, which takes the status off the queue.
/// </summary>
public class UserActionLog
{
	public EventList eventList = new EventList();

	public class EventList
	{
		public class Detail
		{
			public int locationId;

			public void SetLocationId(int id)
			{
				locationId = id;
			}

			/// <summary>A detail is worth sending once a location was picked.</summary>
			public bool CheckSend()
			{
				return locationId > 0;
			}
		}

		public class Status
		{
			public EventListActionLogModel.eRefererType referer;
			public int areaId;
			public Detail detail = new Detail();
			/// <summary>Set once the list visit has been sent.</summary>
			public bool IsSendEventList;

			/// <summary>The list visit still has to be sent.</summary>
			public bool SendEventList
			{
				get { return !IsSendEventList; }
			}
		}

		private readonly Queue<Status> m_Statuses = new Queue<Status>();

		/// <summary>Starts a visit of the event list, reached the way referer says.</summary>
		public Status SetReferer(EventListActionLogModel.eRefererType referer, int areaId = 0)
		{
			var status = new Status();
			status.referer = referer;
			status.areaId = areaId;
			m_Statuses.Enqueue(status);
			return status;
		}

		/// <summary>The oldest visit not yet done, or null.</summary>
		public Status peek
		{
			get { return m_Statuses.Count > 0 ? m_Statuses.Peek() : null; }
		}

		/// <summary>Takes the oldest visit off the queue, or null.</summary>
		public Status dequeue
		{
			get { return m_Statuses.Count > 0 ? m_Statuses.Dequeue() : null; }
		}

		public bool IsSendEventList
		{
			get { return peek != null && peek.IsSendEventList; }
		}

		/// <summary>The detail of the oldest visit (a visit of unknown origin is started if none is).</summary>
		public Detail detail
		{
			get { return (peek ?? SetReferer(EventListActionLogModel.eRefererType.None)).detail; }
		}
	}
}
