namespace Quanefen.Acta.DocumasterModels
{
    public class DMKodeValue
    {
        //Enthetskode
        public string Code { get; set; }
        /// <summary>
        /// Code is the value sent on; Name is shown text.
        /// </summary>
        public string Name { get; set; }

        //This property can be used to show tooltips
        public string Description { get; set; }
     }
}
