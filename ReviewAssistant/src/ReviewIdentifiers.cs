/*
 * Holds two fixed GUIDs that serve as identifiers for a review event and panel.
 */
using System;

static class ReviewIdentifiers
{
    public static readonly Guid reviewEventId = new Guid("{03dfa71c-ae0d-4234-897c-f7862143c348}");
    public static readonly Guid reviewPanelId = new Guid("{03f3be69-6414-448a-b511-d0b70f3dd7fa}");
}
