/*
 * Three numbered kinds, 0 to 2, that tag each piece of a template.
 */
namespace XLua.TemplateEngine
{
    public enum TokenType
    {
        Code = 0,
        Eval = 1,
        Text = 2,
    }
}
