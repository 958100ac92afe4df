/*
 * Trace section kinds, numbered in declaration order starting with UrlRequest at 0.
 */
namespace Quasaren.Core.Business.Extensions.Models.Entities
{
    public enum SectionKind
    {
        UrlRequest,
        Method,
        Session,
        Input,
        Output,
        Sql,
        Exception,
        Message,
        Object,
        Generator
    }
}
