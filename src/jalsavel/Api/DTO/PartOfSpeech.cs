/*
 * Holds a text split into subject, action and object, plus the sentiment result, value and
 * polarity for the object.
 */
using System;

namespace jalsavel.Api.DTO
{
    public class PartOfSpeech
    {
        public string Text { get; set; }
        public string Subject { get; set; }
        public string Action { get; set; }
        public string Object { get; set; }
        public string ObjectSentimentResultString { get; set; }
        public double ObjectSentimentValue { get; set; }
        public string ObjectSentimentPolarity { get; set; }
    }
}
