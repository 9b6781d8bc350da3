using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;

/// <summary>
/// Uses BinaryFormatter, so saved types must be marked [Serializable]. Save lets exceptions reach
/// the caller.
/// </summary>
public class Serializer
{
		
	//get it
	public static T Load<T>(string filename) where T : class
	{	
		T data = null;
		
		//if filename exists then lets open it
		if (File.Exists(filename))
		{			
			try
			{				
				//lets create file stream and open 
				using (Stream fileStream = File.OpenRead(filename))
				{
					
					//create a binary formatter
					var serializer = new BinaryFormatter();
					
					//this is going to do the conversion 
					return serializer.Deserialize(fileStream) as T;
				}
			}
			catch(Exception ex)
			{
				// Errors are only logged. The caller gets null, the same as for a missing file or
				// content that is not a T.
				Debug.Log(ex.Message);
			}					
		}
		
		return data;		
	}	
	
	//store it
	public static void Save<T>(string filename, T data) where T : class
	{
		//pass a filename, and thing to save
		
		//open the file stream 
		using (Stream fileStream = File.OpenWrite(filename))
		{			
			//create a binary formatter
			var serializer = new BinaryFormatter();
			
			
			//this is going to do the conversion 
			serializer.Serialize(fileStream, data);
		}	
	}
}
