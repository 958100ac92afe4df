/*
 * Turns types, methods, members and constructors into newline-separated text and back. The first
 * line names the declaring type by its assembly-qualified name, the second holds the reflection
 * object's ToString text, and a generic method adds one line per type argument. Reading splits the
 * text, loads the declaring type and picks the first public member whose ToString text matches.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Quasaren.Core.Linq.Expressions.MetaLinq.Extensions
{
    
	public static class ReflectionExtensions
	{
		#region ReflectionExtensions
		public static string ToSerializableForm(this Type type)
		{
			return type.AssemblyQualifiedName;
		}

		/// <summary>
		/// The extended type is not used; Type.GetType returns null when the name can't be
		/// resolved.
		/// </summary>
		public static Type FromSerializableForm(this Type type, string serializedValue)
		{
			return Type.GetType(serializedValue);
		}
		#endregion

		#region MethodInfo
		public static string ToSerializableForm(this MethodInfo method)
		{
			string ret = method.DeclaringType.AssemblyQualifiedName + Environment.NewLine;
			
			// if the method isn't generic, we can get the information from MethodInfo.ToString();
			if(!method.IsGenericMethod)
			{
				ret += method.ToString();
			}
			// Otherwise, we will save the method information, followed by all the generic arguments that where given.
			else
			{
				// Example: Enumerable.First<int> gives three lines: Enumerable's
				// assembly-qualified name, the generic definition's text and Int32's
				// assembly-qualified name.
				ret += method.GetGenericMethodDefinition().ToString() + Environment.NewLine
						+ string.Join(Environment.NewLine, 
									 method.GetGenericArguments()
											.Select(ty => ty.ToSerializableForm())
											.ToArray());
			}

			return ret;
		}


		public static MethodInfo FromSerializableForm(this MethodInfo methodInfo, string serializedValue)
		{
			string[] elems = SplitString(serializedValue);

			string name = elems[1];

			// GetMethods returns public methods only, and First throws InvalidOperationException
			// when no method's text matches.
			MethodInfo methodDef = Type
									  .GetType(elems[0])
									  .GetMethods()
									  .Where(m => m.ToString() == name)
									  .First();

			if(methodDef.IsGenericMethod)
			{
				// Lines from index 2 onward are the type arguments in order; typeof(string) only
				// serves as the receiver for the Type extension.
				methodDef = methodDef.MakeGenericMethod(elems.Skip(2)
																   .Select(s => typeof(string)
																				.FromSerializableForm(s))
																   .ToArray());
			}

			return methodDef;
		}
		#endregion

		#region MemberInfo
		public static string ToSerializableForm(this MemberInfo member)
		{
			return member.DeclaringType.AssemblyQualifiedName + Environment.NewLine + member.ToString();
		}

		public static MemberInfo FromSerializableForm(this MemberInfo memberInfo, string serializedValue)
		{
			string[] elems = SplitString(serializedValue);

			string name = elems[1];

			MemberInfo memberDef = Type
									  .GetType(elems[0])
									  .GetMembers()
									  .Where(m => m.ToString() == name)
									  .First();

			return memberDef;
		}
		#endregion

		#region ConstructorInfo
		public static string ToSerializableForm(this ConstructorInfo obj)
		{
			return (obj == null ? null : obj.DeclaringType.AssemblyQualifiedName + Environment.NewLine + obj.ToString());
		}

		public static ConstructorInfo FromSerializableForm(this ConstructorInfo obj, string serializedValue)
		{
			// Null stands for no constructor, matching what ToSerializableForm produces for a null
			// constructor.
			if(serializedValue == null)
				return null;

			string[] elems = SplitString(serializedValue);

			string name = elems[1];

			ConstructorInfo constructorDef = Type
												.GetType(elems[0])
												.GetConstructors()
												.Where(m => m.ToString() == name)
												.First();
			return constructorDef;
		}
		#endregion

		#region Methods
		private static string[] SplitString(string str)
		{
			// Splits on the current Environment.NewLine when the text holds it, and otherwise on a
			// bare line feed.
			return (str.Contains(Environment.NewLine)? 
						str.Split(new[] { Environment.NewLine }, StringSplitOptions.None) :
						str.Split(new[] { "\n" }, StringSplitOptions.None));
		}
		#endregion
	}
}
