#pragma warning disable
using System;
using System.Collections.Generic;

namespace EllaTec.Codes.DingZhi.PELVIFEN.Model
{
    /// <summary>
    /// 病人模型
    /// </summary>
    public class PatientModel
    {
        //Patient id
        public int patientID { get; set; }

        //Phone number
        public string telephone { get; set; }

        //Relationship type
        public string relation { get; set; }

        //Patient name
        public string name { get; set; }

        //Certificate type
        public string certificateType { get; set; }

        //Certificate number
        public string certificateNumber { get; set; }

        //Identity number
        public string cardNumber { get; set; }

        //Patient Sex
        public int gender { get; set; }

        //Patient age
        public int age { get; set; }

        //Patient birthday
        public string birthday { get; set; }

        //Patient birthday
        public string dateOfBirth { get; set; }

        //Patient lunar birthday
        public string dateOfBirthLunar { get; set; }

        //Patient address
        public string address { get; set; }

        //Creater id
        public int createrId { get; set; }

        //Consultants id
        public int consultantsId { get; set; }

        //Development id
        public int developId { get; set; }

        //Customer service id
        public int customerServiceId { get; set; }

        //Know way
        public string knowWay { get; set; }

        //Channel Type
        public string channelType { get; set; }

        //Development channel
        public int developChannel { get; set; }

        //Introduce type
        public int introduceType { get; set; }

        //Introducer id
        public int introducerId { get; set; }

        //Introducer name
        public string introducerName { get; set; }

        //Remark
        public string remark { get; set; }

        //CustomFields Value (Dynamically configurable)
        public List<object> customFieldsValueList { get; set; }

        /// <summary>
        /// The constructor sets defaults that later assignments or JSON values can overwrite.
        /// </summary>
        public PatientModel()
        {
            // A new patient starts with gender 1, not 0, unless the caller or incoming data sets
            // another value.
            gender = 1;
            // The list starts empty so callers can add custom field values without a null check. A
            // JSON null can still replace it with null, so code reading it should not assume it is
            // always set.
            customFieldsValueList = new List<object>();
        }
    }
}
