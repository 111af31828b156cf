namespace Jalsano.Framework
{
    /// <summary>
    /// The TDS return forms, valued as the FormID that the database keeps.
    /// </summary>
    public enum FormType
    {
        /// <summary>
        /// These values are stored as form_id; renumbering them breaks the stored rows.
        /// </summary>
        Form24Q = 1,
        Form26Q = 2,
        Form27Q = 3,
        Form27EQ = 4
    }
}
