/*
 * SaveInfo subclass carrying the raw bytes that AsyncFileSave.SaveImageFile writes to disk.
 */
using System;
using UnityEngine;


public class SaveImageInfo : SaveInfo
{
    public byte[] data;

    public SaveImageInfo(String folderPath, String fileName, byte[] data) : base(folderPath, fileName)
    {
        this.data = data;
    }
}
