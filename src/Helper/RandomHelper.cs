using System;

namespace Quasaren.Core.Helper
{
	/// <summary>
	/// Classe représentant un assitant pour la gestion des numbres aléatoires.
	/// </summary>
	/// <remarks>
	/// -1) <para>Utilise une pseudo instance du Random statique car : » Remarque ! Pour plusieurs appels consécutifs de la méthode Random() (NextBytes...) on utilisera plutôt une instance unique de la classe. En effet, étant donné que la graine du générateur est la date système du moment, si on crée plusieurs instances dans le même laps de temps on obtient une suite de nombres identiques. A contrario, les appels successifs des méthodes de l'objet Random généreront différents nombres aléatoires. http://fr.dsause.com/computing/dotnet/demarche/classes/randoma.php</para>
	///	0) <para>Random createur = new Random(); int nombreAleatoire = createur.Next(110,200); http://fr.dsause.com/computing/dotnet/demarche/classes/randoma.php </para>
	///	1) <para> Random random = new Random();int t = random.Next();</para>
	///	2) <para> var random = new Random();int t = random.NextDouble();</para>
	///	3) <para> Random random = new Random(3);int t = random.Next();http://msdn.microsoft.com/fr-fr/library/system.random.ctor.aspx</para>
	/// 4) <para> Cette propriété permet d’utiliser de l’aléatoire, mais avec une certaine marge d’erreur. Random en C#. Voici la traduction de ports C de Pascal: Random est dit pseudo aléatoire non pour des raisons techniques, mais en raison de la manière de déterminer les valeurs. Utilisez la méthode Randomize pour initialiser le générateur de nombres aléatoires avec une valeur prise dans l’horloge de l’ordinateur : http://codes-sources.commentcamarche.net/source/8286-les-nombres-aleatoires</para>
	/// </remarks>
	public static class RandomHelper
	{
		/// <summary>
		/// A single shared instance, so several calls made close together do not get the same
		/// time-based seed. System.Random is not thread-safe, and this is not synchronized.
		/// </summary>
		private static Random _rand = new Random();
		
		public static int Next()
		{
			return _rand.Next();
		}
		
		/// <param name="maxValue">Valeur maximale non inclusif</param>
		public static int Next(int maxValue)
		{
			// Returns a value from 0 to maxValue - 1. A negative maxValue throws.
			return _rand.Next(maxValue);
		}
		
		/// <param name="minValue">Valeur minimale</param>
		/// <param name="maxValue">Valeur maximale non inclusif</param>
		public static int Next(int minValue, int maxValue)
		{
			// Throws when minValue is greater than maxValue; equal values return minValue.
			return _rand.Next(minValue, maxValue);
		}
		
		public static double NextDouble()
		{
			return _rand.NextDouble();
		}
		
		/// <summary>
		/// Remplit les éléments d'un tableau d'octet par un numbre non négatif aléatoir.
		/// </summary>
		/// <param name="buffer">Tableau à remplir de nombres non signés</param>
		public static void NextBytes(byte[] buffer)
		{
			_rand.NextBytes(buffer);
		}
		
		public static long NextPositiveLong()
		{
			// NextDouble is below 1, so the result is never above long.MaxValue. The double only
			// has 53 bits of precision, so the low bits of the result are not random.
			long result = (long) (RandomHelper.NextDouble() * long.MaxValue);  //http://codes-sources.commentcamarche.net/source/8286-les-nombres-aleatoires
			return result;
		}
	}
}
