/*
 * Carries an error number and text from the remote service layer. ErrorDescription returns
 * Descripcion when it is non-empty and Description otherwise.
 */
using LorvoNo.Constants;
using System;

namespace LorvoNo.Services.Remote
{
    public class Error
    {
        public string Description { get; set; }
        public string Descripcion { get; set; }
        public string Message { get; set; }
        public long No { get; set; }

        /// <summary>
        /// The setter discards assigned values, so reads are always computed from the two text
        /// fields.
        /// </summary>
        public string ErrorDescription
        {
            get
            {
                if (!String.IsNullOrEmpty(Descripcion))
                {
                    if (!String.IsNullOrEmpty(Descripcion))
                        return Descripcion;
                    else
                        return Message;
                }
                else
                    return Description;
            }
            set { }
        }



        public Error()
        {

        }

        public Error(long No, string Description)
        {
            this.Description = Description;
            this.No = No;
        }
    }
}
