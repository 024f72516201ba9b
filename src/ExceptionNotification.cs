/*
 * Holds one Exception together with a flag that stays true while a non-null exception is stored;
 * Clear resets both to empty.
 */
namespace Dratalin.HMI
{
	using System;

	/// <summary>
	/// Summary description for ExceptionNotification.
	/// </summary>
	public class ExceptionNotification
	{
		private bool m_flag;
		private Exception m_exception;
               
		public ExceptionNotification()
		{
			Clear();
		}

		public void Clear()
		{
			m_exception = null;
			m_flag = false;
		}

		public bool Flag
		{
            get { return m_flag; }            
		}
		public Exception Exception
		{
			get { return m_exception; } 
			// Assigning null here also clears Flag, the same as calling Clear.
			set
			{
				m_exception = value; 
				if (m_exception == null)
				{
					m_flag = false;
				}
				else
				{
					m_flag = true;
				}
			}
		}
	}
}
