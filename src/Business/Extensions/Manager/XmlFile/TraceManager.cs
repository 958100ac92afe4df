/*
 * Writes trace records to log files and reads them back as a tree. Each Trace* method serializes
 * the payload carried by its args to an XML string and passes it to TraceWriter.LogToFile. Reading
 * takes two steps. GetBaseFlatTraceEntityListFromFile collects flat records from the log files in
 * one folder. ConvertFlatTraceListToBaseTraceEntityList then nests those records by their
 * dash-separated Context through the private ContextNode tree, turning each one into its typed
 * counterpart with GetTypedTraceEntity. GetBaseTraceEntityListFromFile chains the two steps, and
 * entering or leaving a context is forwarded to TraceContextHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quasaren.Core.Business.Manager;
using Quasaren.Core.Business.Manager.XmlFile;
using Quasaren.Core.Business.Extensions.Contract;
using Quasaren.Core.Business.Extensions.Models.Args;
using Quasaren.Core.Business.Extensions.Models.Entities;
using Quasaren.Core.Runtime.Serialization;
using System.IO;
using Quasaren.Core.IO;

namespace Quasaren.Core.Business.Extensions.Manager.XmlFile
{
	public class TraceManager : BaseXmlFileManager, ITraceContract
	{
		#region ITraceContract Membres

		/// <summary>
		/// Each Trace* call serializes one fragment, so a file holding several of them has several
		/// top-level elements; this is why the reader below wraps file content in a &lt;Trace&gt;
		/// element before deserializing it.
		/// </summary>
		public void TraceMessage(TraceMessageArgs args)
		{
			TraceWriter.LogToFile(SerializationHelper.XmlSerializeToString(args.TraceMessage, false));
		}

		public void TraceSql(TraceSqlArgs args)
		{
			TraceWriter.LogToFile(SerializationHelper.XmlSerializeToString(args.TraceSql, false));
		}

		public void TraceTime(TraceTimeArgs args)
		{
			TraceWriter.LogToFile(SerializationHelper.XmlSerializeToString(args.TraceTime, false));
		}

		public void TraceSession(TraceSessionArgs args)
		{
			TraceWriter.LogToFile(SerializationHelper.XmlSerializeToString(args.TraceSession, false));
		}

		public void TraceInput(TraceInputArgs args)
		{
			TraceWriter.LogToFile(SerializationHelper.XmlSerializeToString(args.TraceInput, false));
		}

		public void TraceOutput(TraceOutputArgs args)
		{
			TraceWriter.LogToFile(SerializationHelper.XmlSerializeToString(args.TraceOuput, false));
		}

		public void TraceException(TraceExceptionArgs args)
		{
			TraceWriter.LogToFile(SerializationHelper.XmlSerializeToString(args.TraceException, false));
		}

		public void TraceMethod(TraceMethodArgs args)
		{
			TraceWriter.LogToFile(SerializationHelper.XmlSerializeToString(args.TraceMethod, false));
		}

		public void TraceObject(TraceObjectArgs args)
		{
			TraceWriter.LogToFile(SerializationHelper.XmlSerializeToString(args.TraceObject, false));
		}

		public BaseFlatTraceEntityList GetBaseFlatTraceEntityListFromFile(GetBaseFlatTraceEntityListFromFileArgs args)
		{
			List<BaseFlatTraceEntity> list = new List<BaseFlatTraceEntity>();
			// A missing root folder yields an empty list rather than an error.
			if (Directory.Exists(args.RootPath))
			{
				// Only the top folder is searched. Records are appended file by file in the order
				// GetFiles returns them, and within a file its plain items come before the items
				// from its compressed blocks.
				var files = Directory.GetFiles(args.RootPath, "*" + TraceWriter.LogFileExtention);
				foreach (var item in files)
				{
					using (StreamReader stream = new StreamReader(item))
					{
						// Wrapping the whole file text in one <Trace> element turns its
						// concatenated fragments into a single document that FlatTraceEntity can
						// be read from.
						FlatTraceEntity entity = SerializationHelper.XmlDeserializeFromString<FlatTraceEntity>("<Trace>" + stream.ReadToEnd() + "</Trace>");
						if (entity.Items != null)
						{
							// "normal" items: add all items from this file to the document
							list.AddRange(entity.Items);
						}
						if (entity.CompressedLogs != null)
						{
							// compressed item: decompress item and add content to document
							foreach (var compressedLog in entity.CompressedLogs)
							{
								// A compressed block decompresses to the same kind of fragment
								// text, so it is wrapped and deserialized the same way as the file
								// itself.
								FlatTraceEntity decompressed = SerializationHelper.XmlDeserializeFromString<FlatTraceEntity>("<Trace>" + CompressionHelper.Decompress(compressedLog.Log) + "</Trace>");
								if (decompressed.Items != null)
								{
									list.AddRange(decompressed.Items);
								}
							}
						}
					}
				}
			}

			return new BaseFlatTraceEntityList(list);
		}

		public BaseFlatTraceEntityList GetBaseFlatTraceEntityListFromDataBase(GetBaseFlatTraceEntityListFromDataBaseArgs args)
		{
			throw new NotSupportedException();
		}

		public BaseTraceEntityList ConvertFlatTraceListToBaseTraceEntityList(ConvertFlatTraceListToBaseTraceEntityListArgs args)
		{
			// Split always returns at least one segment, so the root node itself never reaches the
			// terminal branch of Add, and the result is read from root.Trace rather than from
			// rootParent.
			ContextNode root = new ContextNode();
			// Parent passed to the first level only; children of the root node end up in
			// root.Trace.InnerTraces.
			BaseTraceEntity rootParent = new BaseTraceEntity();
			foreach (BaseFlatTraceEntity entity in args.FlatTraces)
			{
				// Example with contexts "A-B", "A", "A" in that order. The first record creates
				// placeholders A and B and then puts its typed entity in place of B's placeholder.
				// The second ends on node A, so its entity takes over B and replaces A's
				// placeholder in root.Trace.InnerTraces. The third finds that A's Trace already
				// has context "A", so it is added next to it.
				root.Add(entity, entity.Context.Split('-'), 0, rootParent);
			}
			return root.Trace.InnerTraces;
		}

		/// <summary>
		/// One node per context segment, with its children keyed by segment text. Trace starts as an
		/// "Unknown" placeholder until a record ends on this node.
		/// </summary>
		private class ContextNode
		{
			public ContextNode()
			{
				this.Children = new Dictionary<string, ContextNode>();
				this.Trace = new BaseTraceEntity();
				this.Trace.Context = "Unknown";
			}

			private Dictionary<string, ContextNode> Children { get; set; }

			public BaseTraceEntity Trace { get; set; }

			public void Add(BaseFlatTraceEntity entity, string[] split, int level, BaseTraceEntity parent)
			{
				// level counts the segments already consumed; once it equals split.Length, this
				// node is the one named by the full context.
				if (level < split.Length)
				{
					// Add my branch if it doesn't exist
					if (!this.Children.ContainsKey(split[level]))
					{
						this.Children.Add(split[level], new ContextNode());
						// The new branch stands in the tree as its placeholder until a record of its own arrives.
						this.Trace.InnerTraces.Add(this.Children[split[level]].Trace);
					}

					// Call the Add method recursively
					this.Children[split[level]].Add(entity, split, level + 1, this.Trace);
				}
				else
				{
					// Branch terminated: the first record takes the "Unknown" placeholder's place in
					// the parent and the children gathered so far; later records with the same
					// context stand beside it.
					BaseTraceEntity typed = TraceManager.GetTypedTraceEntity(entity);
					// The context comparison tells a placeholder apart from a node that already
					// holds a record. IndexOf has to run before this.Trace is reassigned so the
					// typed entity lands in the placeholder's exact position among its siblings.
					if (this.Trace.Context != typed.Context)
					{
						typed.InnerTraces.AddRange(this.Trace.InnerTraces);
						parent.InnerTraces[parent.InnerTraces.IndexOf(this.Trace)] = typed;
						this.Trace = typed;
					}
					else
					{
						parent.InnerTraces.Add(typed);
					}
				}
			}
		}

		/// <summary>
		/// Maps each flat record type to its typed entity by passing its fields to the matching
		/// constructor; a type not in this chain leaves the result null.
		/// </summary>
		private static BaseTraceEntity GetTypedTraceEntity(BaseFlatTraceEntity trace)
		{
			BaseTraceEntity entity = null;
			if (trace is FlatTraceExceptionEntity)
			{
				var v = trace as FlatTraceExceptionEntity;
				entity = new TraceExceptionEntity(v.Time, v.Context, v.Prefix, v.Messages, v.Content);
			}
			else if (trace is FlatTraceInputEntity)
			{
				var v = trace as FlatTraceInputEntity;
				entity = new TraceInputEntity(v.Time, v.Context, v.Parameters);
			}
			else if (trace is FlatTraceMessageEntity)
			{
				var v = trace as FlatTraceMessageEntity;
				entity = new TraceMessageEntity(v.Time, v.Context, v.Text);
			}
			else if (trace is FlatTraceMethodEntity)
			{
				var v = trace as FlatTraceMethodEntity;
				entity = new TraceMethodEntity(v.Time, v.Context, v.ClassName, v.MethodName);
			}
			else if (trace is FlatTraceOutputEntity)
			{
				var v = trace as FlatTraceOutputEntity;
				entity = new TraceOutputEntity(v.Time, v.Context, v.ReturnValue, v.OutputParams);
			}
			else if (trace is FlatTraceSessionEntity)
			{
				var v = trace as FlatTraceSessionEntity;
				entity = new TraceSessionEntity(v.Time, v.Context, v.ClientIP, v.SessionID, v.SessionContext);
			}
			else if (trace is FlatTraceSqlEntity)
			{
				var v = trace as FlatTraceSqlEntity;
				entity = new TraceSqlEntity(v.Time, v.Context, v.ConnectionString, v.Sql);
			}
			else if (trace is FlatTraceTimeEntity)
			{
				var v = trace as FlatTraceTimeEntity;
				entity = new TraceTimeEntity(v.Time, v.Context, v.Section, v.Took, v.Kind);
			}
			else if (trace is FlatTraceObjectEntity)
			{
				FlatTraceObjectEntity v = trace as FlatTraceObjectEntity;
				entity = new TraceObjectEntity(v.Time, v.Context, v.ObjectName, v.XmlDescription);
			}
			else if (trace is FlatTraceGeneratorEntity)
			{
				FlatTraceGeneratorEntity v = trace as FlatTraceGeneratorEntity;
				entity = new TraceGeneratorEntity(v.Time, v.Context, v.GeneratorName);
			}
			return (entity);
		}

		public void EnterNewContext(EnterNewContextArgs args)
		{
			TraceContextHelper.EnterNewContext(args.SectionName, args.ID, args.Kind);
		}

		public void LeaveCurrentContext(LeaveCurrentContextArgs args)
		{
			// A negative Took means no duration was supplied, so the overload without one is used;
			// zero or more is passed on.
			if (args.Took < 0)
			{
				TraceContextHelper.LeaveCurrentContext();
			}
			else
			{
				TraceContextHelper.LeaveCurrentContext(args.Took);
			}
		}

		public BaseTraceEntityList GetBaseTraceEntityListFromFile(GetBaseTraceEntityListFromFileArgs args)
		{
			// Reads flat records from RootPath and then nests them by context, exactly as calling
			// the two public steps in sequence would.
			return ConvertFlatTraceListToBaseTraceEntityList(new ConvertFlatTraceListToBaseTraceEntityListArgs(GetBaseFlatTraceEntityListFromFile(new GetBaseFlatTraceEntityListFromFileArgs(args.RootPath))));
		}

		public BaseTraceEntityList GetBaseTraceEntityListFromDataBase(GetBaseTraceEntityListFromDataBaseArgs args)
		{
			throw new NotSupportedException();
		}

		public void TraceGenerator(TraceGeneratorArgs args)
		{
			TraceWriter.LogToFile(SerializationHelper.XmlSerializeToString(args.TraceGenerator, false));
		}

		#endregion
	}
}
