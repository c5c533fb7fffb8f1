/*
 * Describes monster quiz data: Param holds a quiz list and its size, and GetQuizDataPath builds a
 * per-monster json path from an id.
 */
using System.Collections.Generic;

using UnityEngine;

public class MonsterExtendData : BaseModel {

    public class Param
    {
        public static string path = string.Empty;
        public int quiz_list_size;
        public List<QuizParam> quiz_list = new List<QuizParam>();
    }


    public class QuizParam
    {
        public int type;
        public string question = string.Empty;
        public int answer;
        public string reply = string.Empty;
        public string subEvent = string.Empty;
    }
    
    public static string GetQuizDataPath( int in_ID )
    {
        // Pads the id to eight digits: 123 gives "Data/Monster/exd_quiz_00000123.json".
        return "Data/Monster/exd_quiz_"+( in_ID.ToString( "00000000" ) )+".json";
    }
}
