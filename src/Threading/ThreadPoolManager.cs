using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Quasaren.Core.Threading
{
	/// <summary>
	/// Représente une classe pour démarrer un thread
	/// à partir d'un délégué
	/// </summary>
	public class ThreadPoolManager
	{
		// Liste permettant de contenir les threads utilisés
		private List<Thread> _threadList = null;

		// Nombre maximum de threads
		private int _maxThread = 1;

		// Délégué pointant sur la méthode à lancer dans le thread
		public delegate void MethodHandler();

		/// <summary>
		/// Constructeur de la classe
		/// Permet d'initialiser le gestionnaire de pool de threads
		/// </summary>
		/// <param name="threadNumber">Taille du pool de threads</param>
		public ThreadPoolManager(int threadNumber)
		{
			_threadList = new List<Thread>();
			_maxThread = threadNumber;
		}

		/// <summary>
		/// Permet d'arrêter tous les thread en cours de
		/// fonctionnement
		/// </summary>
		public void StopAll()
		{
			foreach (Thread thread in _threadList)
			{
				if (thread.ThreadState == ThreadState.Running)
				{
					// Only threads that are Running are aborted; threads that are sleeping,
					// waiting or not yet started are left alone.
					thread.Abort();
				}
			}
		}

		/// <summary>
		/// Permet de lancer une méthode dans un thread.
		/// Si une libération de thread à lieu, la méthode
		/// spécifiée sera démarrée dans un nouveau thread
		/// à sa libération.
		/// </summary>
		/// <param name="method">Méthode à appeler</param>
		public void DoWork(MethodHandler method)
		{
			bool finished = false;
			// Busy-waits with no sleep until a slot is free. If every thread stays busy, the
			// caller blocks and the CPU spins.
			while (!finished)
			{
				// The list only grows until it reaches _maxThread. After that, stopped threads are
				// replaced in place, so the count never goes past the pool size. The list is not
				// locked, so calls are expected to come from one thread.
				if (_threadList.Count < _maxThread)
				{
					Thread thread = new Thread(new ThreadStart(method));

					_threadList.Add(thread);

					thread.Start();

					finished = true;
				}
				else
				{
					for (int count = 0; count < _threadList.Count; count++)
					{
						if (_threadList[count].ThreadState == ThreadState.Stopped)
						{
							_threadList[count] = new Thread(new ThreadStart(method));

							_threadList[count].Start();

							finished = true;

							break;
						}
					}
				}
			}
		}
	}
}
