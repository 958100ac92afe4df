/*
 * Serializable entity holding a font family name; the parameterless constructor sets it to an
 * empty string rather than leaving it null.
 */
using Quasaren.Core.Business.Models.Entities;
using Quasaren.Core.Exceptions;
using System;

namespace Quasaren.Core.Drawing.Models.Entities
{
  [Serializable]
  public class FontFamilyEntity : BaseEntity
  {
    private string _fontFamily;

    public FontFamilyEntity(string fontFamily)
    {
      FontFamily = fontFamily;
    }

    public FontFamilyEntity()
      : this(string.Empty)
    {
    }

    public string FontFamily
    {
      get { return _fontFamily; }
      set { _fontFamily = value; }
    }
  }
}
