using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace Quasaren.Core.IO
{
	/// <summary>
	/// Classe représentant l'assitant de manipulation de fichier
	/// </summary>
	public static class FileHelper
	{
		#region Methodes Public
		/// <summary>
		/// Permet d'enregistrer le contenu d'un fichier et
		/// de prendre en charge le cas ou le path d'un fichier n'existe pas.
		/// </summary>
		/// <param name="filename">Nom du fichier complet.</param>
		/// <param name="content">Contenu du fichier (encodage par défaut : utf-8).</param>
		public static void WriteFileContent(string filename, string content)
		{
			WriteFileContent(filename, content, System.Text.Encoding.UTF8);
		}
		#endregion

		#region Methodes Private
		/// <summary>
		/// Permet d'enregistrer le contenu d'un fichier et
		/// de prendre en charge le cas ou le path d'un fichier n'existe pas.
		/// </summary>
		/// <param name="filename">Nom du fichier complet.</param>
		/// <param name="content">Contenu du fichier.</param>
		/// <param name="encoding">Encodage du fichier.</param>
		private static void WriteFileContent(string filename, string content, System.Text.Encoding encoding)
		{
			WriteFileContent(filename, content, encoding, FileMode.Create, FileAccess.Write);
		}

		/// <summary>
		/// Permet d'enregistrer le contenu d'un fichier et
		/// de prendre en charge le cas ou le path d'un fichier n'existe pas.
		/// </summary>
		/// <param name="filename">Nom du fichier complet.</param>
		/// <param name="content">Contenu du fichier.</param>
		/// <param name="encoding">Encodage du fichier.</param>
		/// <param name="filemode">Mode d'accès au fichier.</param>
		/// <param name="fileaccess">Permission d'accès au fichier.</param>
		private static void WriteFileContent(string filename, string content, System.Text.Encoding encoding, FileMode filemode, FileAccess fileaccess)
		{
			// GetDirectoryName gives an empty or null result for a bare file name, and no
			// directory is created in that case.
			String pathonly = System.IO.Path.GetDirectoryName(filename);

			//create if the path does'nt exist
			if (!string.IsNullOrEmpty(pathonly) && !Directory.Exists(pathonly))
				Directory.CreateDirectory(pathonly);

			// FileMode.Create truncates an existing file. The UTF8 encoding from the public
			// overload writes a byte order mark.
			using (FileStream fs = new FileStream(filename, filemode, fileaccess))
			{
				using (StreamWriter sw = new StreamWriter(fs, encoding))
				{
					sw.Write(content);
				}
			}
		}

		/// <summary>
		/// Permet de vérifier l'existence d'un fichier
		/// </summary>
		/// <param name="fileName">Chemin du fichier en entier</param>
		/// <returns>Vrai si le fichier existe, faux s'il n'existe pas</returns>
		public static bool Exist(string fileName)
		{
			return new FileInfo(fileName).Exists;
		}

		#endregion
	}
}
