/*
 * Downloads a list of URL-to-local-path pairs one after another. It can run blocking, with
 * exceptions thrown to the caller, or event-driven, with callbacks for completion, error and
 * per-item progress. Each public GetList builds a private instance and calls Start, which picks
 * either RunBlockingDownload or the Tick chain. In the event-driven path, Tick starts the next
 * download and is called again from DownloadFileCompleted, with UserState carrying the one-based
 * position of the item just fetched. Failures are counted and the same item is retried up to a
 * limit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Cache;

namespace Quasaren.Core.Net
{
	/// <summary>
	/// Class wrapping an webclient with the capacity to download multiple url and call a delegate if all the file were downloaded
	/// </summary>
	public class MultiUrlWebClient
	{
		/// <summary>
		/// The event-driven path gives up on the fifth consecutive failure, while the blocking path
		/// throws on the seventh failed attempt at one item.
		/// </summary>
		private const int MaxError = 5;

		public delegate void OnFinished(List<KeyValuePair<string, string>> urlsToGetInitial);
		public delegate void OnErrorHandler(Exception ex, List<KeyValuePair<string, string>> urlsToGetInitial);
		public delegate void OnProgressChangedHandler(List<KeyValuePair<int, int>> itemsProgressPercentage);

		private bool _shouldCallAsync = true;
		private int _currentErrorCount = 0;

		private ICredentials _credentials = null;

		private WebClient _client = null;

		private OnFinished _finished = null;
		private OnErrorHandler _onError = null;
		private OnProgressChangedHandler _onProgressChanged = null;
		private List<KeyValuePair<int, int>> _itemsProgressPercentage = null;

		/// <summary>
		/// _urlsToGet receives a copy of the caller's pairs and drives the downloads;
		/// _urlsToGetInitial keeps the caller's own list reference, and that list is what every
		/// callback receives.
		/// </summary>
		private List<KeyValuePair<string, string>> _urlsToGet = new List<KeyValuePair<string, string>>();
		private List<KeyValuePair<string, string>> _urlsToGetInitial = new List<KeyValuePair<string, string>>();


		private MultiUrlWebClient() { }

		private MultiUrlWebClient(List<KeyValuePair<string, string>> urlsToGet, OnFinished finished, OnErrorHandler onError, OnProgressChangedHandler onProgessChanged, ICredentials credentials, bool shouldCallAsync)
		{
			this._urlsToGet.AddRange(urlsToGet);
			this._urlsToGetInitial = urlsToGet;
			this._finished = finished;
			this._onError = onError;
			this._onProgressChanged = onProgessChanged;
			this._credentials = credentials;
			this._shouldCallAsync = shouldCallAsync;

			if (this._onProgressChanged != null)
			{
				// One progress slot per URL, created only when a progress handler is given.
				// DownloadProgressChanged writes slot UserState - 1 and passes the whole list on
				// each update, so items not yet started stay (0, 0).
				this._itemsProgressPercentage = new List<KeyValuePair<int, int>>(urlsToGet.Count);
				for (int i = 0; i < urlsToGet.Count; i++)
				{
					this._itemsProgressPercentage.Add(new KeyValuePair<int, int>());
				}
			}
		}

		public static void GetList(List<KeyValuePair<string, string>> urlsToGet)
		{
			// Overloads without a shouldCallAsync argument download blocking, so errors surface as
			// exceptions to the caller.
			GetList(urlsToGet, null, null, null, null, false);
		}

		public static void GetList(List<KeyValuePair<string, string>> urlsToGet, ICredentials credentials)
		{
			GetList(urlsToGet, null, null, null, credentials, false);
		}

		public static void GetList(List<KeyValuePair<string, string>> urlsToGet, OnFinished finished, OnErrorHandler onError, bool shouldCallAsync)
		{
			GetList(urlsToGet, finished, onError, null, null, shouldCallAsync);
		}

		public static void GetList(List<KeyValuePair<string, string>> urlsToGet, OnFinished finished, OnErrorHandler onError, OnProgressChangedHandler onProgressChanged, bool shouldCallAsync)
		{
			GetList(urlsToGet, finished, onError, onProgressChanged, null, shouldCallAsync);
		}

		public static void GetList(List<KeyValuePair<string, string>> urlsToGet, OnFinished finished, OnErrorHandler onError, ICredentials credentials, bool shouldCallAsync)
		{
			GetList(urlsToGet, finished, onError, null, credentials, shouldCallAsync);
		}

		public static void GetList(List<KeyValuePair<string, string>> urlsToGet, OnFinished finished, OnErrorHandler onError, OnProgressChangedHandler onProgressChanged, ICredentials credentials, bool shouldCallAsync)
		{
			MultiUrlWebClient client = new MultiUrlWebClient(urlsToGet, finished, onError, onProgressChanged, credentials, shouldCallAsync);
			client.Start();
		}

		private void Start()
		{
			if (this._shouldCallAsync)
			{
				if (this._client == null)
				{
					this._client = new WebClient();
					// Completion re-enters Tick, which chains the next item; the cache is bypassed
					// so each URL is requested from the server.
					this._client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(this.Tick);
					this._client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressChanged);
					this._client.CachePolicy = new RequestCachePolicy(RequestCacheLevel.BypassCache);

					if (_credentials != null)
					{
						this._client.Credentials = _credentials;
					}
				}
				// A null event starts at index 0; with an empty list, Tick disposes the client and
				// reports finished at once.
				this.Tick(null, null);
			}
			else
			{
				RunBlockingDownload();
			}
		}

		private void RunBlockingDownload()
		{
			this._client = new WebClient();
			if (_credentials != null)
			{
				this._client.Credentials = _credentials;
			}
			_currentErrorCount = 0;

			// Each item is retried in place until it succeeds. The counter resets on success, so
			// the limit applies per item, and a rethrown exception skips the remaining items.
			foreach (KeyValuePair<string, string> item in _urlsToGet)
			{
				do
				{
					try
					{
						this._client.DownloadFile(item.Key, item.Value);
						_currentErrorCount = 0;
					}
					catch (Exception)
					{
						if (_currentErrorCount > MaxError)
						{
							this._client.Dispose();
							throw;
						}
						else
						{
							_currentErrorCount++;
						}
					}
				}
				while (_currentErrorCount > 0);
			}
			this._client.Dispose();
		}

		private void Tick(object sender, AsyncCompletedEventArgs e)
		{
			int index = 0;
			if (e != null)
			{
				// UserState is the one-based position of the item that just completed, which is
				// also the zero-based index of the next one; for example, item 0 is started with
				// state 1.
				index = (int)e.UserState;

				if (e.Cancelled || e.Error != null)
				{
					this._currentErrorCount += 1;
					if (this._currentErrorCount < MaxError)
					{
						// Stepping back one retries the failed item: a failure reported with state
						// 3 becomes index 2, which is the same item again.
						index -= 1;
					}
					else
					{
						if (e.Error != null)
						{
							this._client.Dispose();
							if (this._onError != null)
							{
								this._onError(e.Error, this._urlsToGetInitial);
							}
						}
						else
						{
							this._client.Dispose();
							if (this._onError != null)
							{
								this._onError(new WebException(string.Format(NetResx.ImpossibleToAccessUriRessource, this._urlsToGet[index - 1].Key, this._urlsToGet[index - 1].Value)), this._urlsToGetInitial);
							}
						}
						return;
					}
				}
				else
				{
					// Only a success resets the count, so the limit applies to consecutive
					// failures.
					this._currentErrorCount = 0;
				}
			}

			if (index >= this._urlsToGet.Count)
			{
				this._client.Dispose();
				if (this._finished != null)
				{
					this._finished(this._urlsToGetInitial);
				}
			}
			else
			{
				Uri uri = new Uri(this._urlsToGet[index].Key);
				// FTP URLs skip DownloadFileAsync and are downloaded on the current thread. The
				// recursive Tick call with position index + 1 feeds success or failure into the
				// same retry and chaining logic.
				if (uri.Scheme.StartsWith(Uri.UriSchemeFtp, StringComparison.CurrentCultureIgnoreCase))
				{
					Exception ex = null;
					try
					{
						this._client.DownloadFile(new Uri(this._urlsToGet[index].Key), this._urlsToGet[index].Value);
					}
					catch (Exception exc)
					{
						// Tick counts the failure toward MaxError.
						ex = exc;
					}
					Tick(null, new AsyncCompletedEventArgs(ex, false, index + 1));
				}
				else
				{
					this._client.DownloadFileAsync(uri, this._urlsToGet[index].Value, index + 1);
				}
			}
		}

		private void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			// Progress reports without a UserState are ignored, because the slot index comes from
			// it.
			if (e.UserState != null)
			{
				if (this._onProgressChanged != null)
				{
					KeyValuePair<int, int> itemProgress = new KeyValuePair<int, int>((int)e.UserState, e.ProgressPercentage);
					this._itemsProgressPercentage[(int)e.UserState - 1] = itemProgress;

					this._onProgressChanged(this._itemsProgressPercentage);
				}
			}
		}
	}
}
