// Stand-in for UnityEngine.WWWForm: the fields and files of a form to post; sent as multipart/form-data
// when it holds a file, else as application/x-www-form-urlencoded.
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        private readonly List<(string name, byte[] data, string fileName, string mimeType)> _files = new List<(string, byte[], string, string)>();

        public void AddField(string fieldName, string value) => _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) =>
            _files.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));

        internal HttpContent ToContent()
        {
            if (_files.Count == 0) return new FormUrlEncodedContent(_fields);
            var multipart = new MultipartFormDataContent();
            foreach (var f in _fields) multipart.Add(new StringContent(f.Value), f.Key);
            foreach (var f in _files)
            {
                var part = new ByteArrayContent(f.data);
                part.Headers.ContentType = MediaTypeHeaderValue.Parse(f.mimeType);
                multipart.Add(part, f.name, f.fileName);
            }
            return multipart;
        }
    }
}
